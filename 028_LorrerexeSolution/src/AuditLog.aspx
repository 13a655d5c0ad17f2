<%@ Page Language="C#" Inherits="Lorrerex.eSolution.AuditLog" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="Label3" runat="server" Text="Module" />
<asp:DropDownList ID="ddlModule" runat="server" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="Label1" runat="server" Text="Operation" />
<asp:DropDownList ID="ddlOperation" runat="server" />
<asp:Label ID="Label2" runat="server" Text="Date (From / To)" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:Label ID="Label4" runat="server" Text="User ID" />
<asp:TextBox ID="txtUserId" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:GridView ID="gvAuditLog" runat="server" />
</form>
</body>
</html>
