<%@ Page Language="C#" Inherits="Lorrerex.eSolution.UISetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<table id="tblLayout" runat="server"></table>
<asp:Label ID="lblGreetingMsg" runat="server" />
<asp:TextBox ID="txtGreetingMsg" runat="server" />
<asp:Label ID="lblTop" runat="server" />
<asp:TextBox ID="txtTop1" runat="server" />
<asp:TextBox ID="txtTop2" runat="server" />
<asp:Label ID="lblMessage" runat="server" />
<asp:TextBox ID="txtMessage" runat="server" />
<asp:Label ID="lblNews" runat="server" />
<asp:TextBox ID="txtNews" runat="server" />
<table id="tblELeave" runat="server"></table>
<asp:Label ID="lblLvMsg" runat="server" />
<asp:TextBox ID="txtLvMsg" runat="server" />
</form>
</body>
</html>
