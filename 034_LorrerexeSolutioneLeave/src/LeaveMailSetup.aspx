<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveMailSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="tblCompany" runat="server"></table>
<asp:Label ID="lblEmail" runat="server" />
<asp:DropDownList ID="ddlEmail" runat="server" OnSelectedIndexChanged="ddlEmail_SelectedIndexChanged" AutoPostBack="true" />
<textarea id="mailSetup" runat="server"></textarea>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnDel" runat="server" Text="Del" OnClick="btnDel_Click" />
</form>
</body>
</html>
