<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseView" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%-- Without the scanner master: BaseView.OnInit turns the master's ScriptManager1 partial rendering off, which Mono's ScriptManager
     refuses once initialised; this page's own ScriptManager starts with it off. --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>View Casual Labour</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
<a href="Scan.aspx">Back</a>
<asp:Panel ID="Panel1" runat="server"><asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<table>
<tr><td>Date</td><td><c0:CustomTextBox ID="txtStartDate" runat="server" /> to <c0:CustomTextBox ID="txtEndDate" runat="server" /></td></tr>
<tr><td>Emp No</td><td><asp:TextBox ID="txtEmp" runat="server" AutoPostBack="true" /> <asp:DropDownList ID="ddlEmp" runat="server" AutoPostBack="true" /></td></tr>
</table>
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
<asp:GridView ID="gvCasualLabour" runat="server" />
</ContentTemplate></asp:UpdatePanel></asp:Panel>
</form>
</body>
</html>
