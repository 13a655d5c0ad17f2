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
<asp:TextBox ID="txtEmployee" runat="server" />
<asp:TextBox ID="txtDate" runat="server" />
<asp:TextBox ID="txtStatus" runat="server" />
<div id="divShift" runat="server"><asp:DropDownList ID="ddlShift" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShift_SelectedIndexChanged" /></div>
<asp:TextBox ID="txtShiftIn" runat="server" />
<asp:TextBox ID="txtShiftOut" runat="server" />
<c0:BaseCustomTextBox ID="txtTimeIn" runat="server" />
<c0:BaseCustomTextBox ID="txtTimeOut" runat="server" />
<asp:Label ID="lblDay2Breakline" runat="server" />
<div id="divBreakHrs" runat="server"><c0:BaseCustomTextBox ID="txtBreakHrs" runat="server" /></div>
<div id="divBreakTiHrs" runat="server"><c0:BaseCustomTextBox ID="txtBreakTiHrs" runat="server" /></div>
<div id="divDeductionHrs" runat="server"><c0:BaseCustomTextBox ID="txtDeductionHrs" runat="server" /></div>
<asp:Label ID="lblRemark" runat="server" /><asp:TextBox ID="txtRemark" runat="server" />
<asp:Label ID="lblApprRemark" runat="server" /><asp:TextBox ID="txtApprRemark" runat="server" />
<asp:Label ID="lblError" runat="server" />
<asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
</form>
</body>
</html>
