<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.EmpView" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<asp:Button ID="btnAction" runat="server" Text="btnAction" OnClick="btnAction_Click" />
<div id="divSwitch" runat="server"></div>
<asp:LinkButton ID="btnDay" runat="server" Text="btnDay" OnClick="btnDay_Click" />
<asp:LinkButton ID="btnList" runat="server" Text="btnList" OnClick="btnList_Click" />
<asp:LinkButton ID="btnEmp" runat="server" Text="btnEmp" OnClick="btnEmp_Click" />
<div id="divEmp" runat="server"></div>
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEmp" runat="server" />
<asp:Label ID="lblDate" runat="server" />
<c0:UiDatePicker ID="dpDate" runat="server" />
<asp:Label ID="lblStatus" runat="server" />
<asp:DropDownList ID="ddlStatus" runat="server" />
<input type="checkbox" id="chkAll" runat="server" />
<asp:Label ID="lblPendingRecord" runat="server" />
<asp:ListView ID="lvTimesheet" runat="server" OnPreRender="lvTimesheet_PreRender" OnItemDataBound="lvTimesheet_ItemDataBound" />
<asp:LinkButton ID="btnApprove" runat="server" Text="btnApprove" />
<asp:LinkButton ID="btnReject" runat="server" Text="btnReject" />
</form>
</body>
</html>
