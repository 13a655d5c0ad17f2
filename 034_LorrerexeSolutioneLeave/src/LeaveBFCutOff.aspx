<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveBFCutOff" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectListBox" Src="~/Controls/MultiSelectListBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblNote1" runat="server" />
<asp:Label ID="lblNote2" runat="server" />
<asp:Label ID="lblNote3" runat="server" />
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblComp" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblScheme" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEmployee" runat="server"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<uc:MultiSelectListBox ID="MultiSelectListBox1" runat="server" />
<asp:Label ID="Label1" runat="server" Text="Max Day B/F after leave cut-off (zero if not applicable)" />
<asp:TextBox ID="txtMaxDay" runat="server" />
<asp:Label ID="Label2" runat="server" Text="Cut Off Method" Visible="false" />
<asp:DropDownList ID="ddlCutOffMethod" runat="server" Visible="false" />
<asp:Button ID="btnProcess" runat="server" Text="Process" OnClick="btnProcess_Click" />
</form>
</body>
</html>
