<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveSuppDocument" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>Y</asp:ListItem><asp:ListItem>N</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlMonth" runat="server" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataGrid ID="DataGrid1" runat="server" />
<asp:Label ID="test" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnSent" runat="server" Text="Sent" OnClick="btnSent_Click" />
<table id="tblBody" runat="server"></table>
</form>
</body>
</html>
