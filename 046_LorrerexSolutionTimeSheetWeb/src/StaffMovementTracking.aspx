<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.StaffMovementTracking" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Staff Movement Tracking</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:Timer ID="Timer1" runat="server" Interval="60000" Enabled="false" OnTick="Timer1_Tick" />
<h3><asp:Label ID="lblTitle" runat="server" Text="Staff Movement Tracking" /></h3>
<table>
<tr><td><asp:Label ID="lblDepartment" runat="server" Text="Department" /></td><td><c0:BaseUiMultiSelect ID="ddlDepartment" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblSection" runat="server" Text="Section" /></td><td><c0:BaseUiMultiSelect ID="ddlSection" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblEmployee" runat="server" Text="Employee" /></td><td><c0:BaseUiMultiSelect ID="ddlEmployee" runat="server" />
<asp:RadioButtonList ID="rblOrderBy" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblOrderBy_SelectedIndexChanged"><asp:ListItem Value="EmpNo" Selected="True">Emp No</asp:ListItem><asp:ListItem Value="EmpName">Name</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td><asp:Label ID="lblDate" runat="server" Text="Date" /></td><td><asp:UpdatePanel ID="upDate" runat="server"><ContentTemplate><c0:UiDatePicker ID="dpDate" runat="server" /></ContentTemplate><Triggers><asp:AsyncPostBackTrigger ControlID="Timer1" EventName="Tick" /></Triggers></asp:UpdatePanel></td></tr>
</table>
<asp:CheckBox ID="chkAutoRefresh" runat="server" Text="Auto refresh" AutoPostBack="true" OnCheckedChanged="chkAutoRefresh_CheckedChanged" />
<asp:CheckBox ID="chkIncludeNoClocking" runat="server" Text="Include no clocking" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:UpdatePanel ID="upTracking" runat="server"><ContentTemplate><asp:GridView ID="gvTracking" runat="server" /></ContentTemplate><Triggers><asp:AsyncPostBackTrigger ControlID="Timer1" EventName="Tick" /></Triggers></asp:UpdatePanel>
</form>
</body>
</html>
