<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucPageNavigation" %>
<asp:Literal ID="li" runat="server" />
