<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.UserControl.ucC21Oversea" %>
<asp:Label ID="lblLessAdv" runat="server" />
<asp:TextBox ID="txtLessAdv" runat="server" />
