<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucEntryNavigation" %>
<asp:Literal ID="liTmp" runat="server" />
