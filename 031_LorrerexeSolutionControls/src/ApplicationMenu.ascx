<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.ApplicationMenu" %>
<asp:Menu ID="mnuApplication" runat="server" Orientation="Horizontal" OnMenuItemClick="mnuApplication_MenuItemClick" />
