<%@ Page Language="C#" Inherits="Lorrerex.eSolution.UISetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<table id="tblLayout" runat="server">
<tr><td><asp:Label ID="lblGreetingMsg" runat="server" Text="Sign-in Greeting Message" /></td><td><asp:TextBox ID="txtGreetingMsg" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblTop" runat="server" Text="Sign-in Top (left / right)" /></td><td><asp:TextBox ID="txtTop1" runat="server" /> <asp:TextBox ID="txtTop2" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblMessage" runat="server" Text="Sign-in Message" /></td><td><asp:TextBox ID="txtMessage" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblNews" runat="server" Text="Sign-in News" /></td><td><asp:TextBox ID="txtNews" runat="server" /></td></tr>
</table>
<table id="tblELeave" runat="server">
<tr><td><asp:Label ID="lblLvMsg" runat="server" Text="eLeave Message" Visible="false" /></td><td><asp:TextBox ID="txtLvMsg" runat="server" Visible="false" /></td></tr>
</table>
</form>
</body>
</html>
