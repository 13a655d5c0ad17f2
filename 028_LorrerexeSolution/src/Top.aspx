<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Top" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<table><tr id="tdLoginInfo" runat="server">
<td id="tdLogo" runat="server"><asp:Image ID="Image1" runat="server" ImageUrl="Image/logo.gif" AlternateText="Logo" /></td>
<td id="tdLogInfo" runat="server">
<asp:Label ID="lblLoginUserInfo" runat="server" />
<asp:Label ID="lblLoginUserInfoVal" runat="server" />
<asp:Label ID="lblLoginDateTime" runat="server" />
<asp:Label ID="lblLoginDateTimeVal" runat="server" />
<a id="lnkLogout" runat="server" href="Logout.aspx" target="_top">Logout</a>
<asp:Label ID="lblLastLoginDateTime" runat="server" Visible="false" />
<asp:Button ID="btnIconMenu" runat="server" Text="Icon Menu" Visible="false" OnClick="btnIconMenu_Click" />
<asp:Label ID="lblResolution" runat="server" Visible="false" />
<asp:Label ID="lblLoginPeriod" runat="server" />
<asp:Label ID="lblLoginPeriodVal" runat="server" />
<a id="aLink" runat="server" visible="false">Link</a>
<asp:ImageButton ID="imgLink" runat="server" Visible="false" OnClick="imgLink_Click" />
<div id="dvPageTheme" runat="server" style="display:none">
<input type="button" id="btnSwithSkin" runat="server" value="Switch Skin" OnServerClick="btnSwithSkin_ServerClick" />
<input type="button" id="Button1" runat="server" />
<input type="button" id="Button2" runat="server" />
<input type="button" id="Button3" runat="server" />
</div></td>
<td id="tdLanguage" runat="server" visible="false"><asp:DropDownList ID="ddlLanguage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlbLanguage_SelectedIndexChanged" /></td>
<td id="tdCompany" runat="server" visible="false"><asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /><span id="spanSwitch" runat="server"></span></td>
<td id="tdArrowTop" runat="server"><img id="imgArrowTop" runat="server" alt="" /></td>
</tr></table>
<input type="hidden" id="hidPrompt" runat="server" />
<input type="hidden" id="hidSwitch" runat="server" />
<input type="hidden" id="hidThemeName" runat="server" />
</form>
</body>
</html>
