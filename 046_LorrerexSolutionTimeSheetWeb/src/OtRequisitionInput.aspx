<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseOtRequisitionInput" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid" Assembly="Lorrerex.Solution.TimeSheet.Web.Base" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<p>Employee <asp:TextBox ID="txtEmployee" runat="server" /></p>
<p>Date <asp:TextBox ID="txtDate" runat="server" /></p>
<p>Status <asp:TextBox ID="txtStatus" runat="server" /></p>
<div id="divShift" runat="server" visible="false">Shift <asp:DropDownList ID="ddlShift" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShift_SelectedIndexChanged" /></div>
<p>Shift In <asp:TextBox ID="txtShiftIn" runat="server" />
Shift Out <asp:TextBox ID="txtShiftOut" runat="server" /></p>
<p>Time In <c0:BaseCustomTextBox ID="txtTimeIn" runat="server" />
Time Out <c0:BaseCustomTextBox ID="txtTimeOut" runat="server" /></p>
<p>Day 2 Breakline <asp:Label ID="lblDay2Breakline" runat="server" /></p>
<div id="divBreakHrs" runat="server" visible="false">Break Hrs <c0:BaseCustomTextBox ID="txtBreakHrs" runat="server" /></div>
<div id="divBreakTiHrs" runat="server" visible="false">Break Time In Hrs <c0:BaseCustomTextBox ID="txtBreakTiHrs" runat="server" /></div>
<div id="divDeductionHrs" runat="server" visible="false">Deduction Hrs <c0:BaseCustomTextBox ID="txtDeductionHrs" runat="server" /></div>
<p><asp:Label ID="lblRemark" runat="server" Text="Remark" /> <asp:TextBox ID="txtRemark" runat="server" /></p>
<p><asp:Label ID="lblApprRemark" runat="server" Text="Supervisor Remark" /> <asp:TextBox ID="txtApprRemark" runat="server" /></p>
<asp:Label ID="lblError" runat="server" />
<asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
</form>
</body>
</html>
