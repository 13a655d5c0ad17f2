<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.UserControl.ucValrobexOTHeaderBar" %>
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Label2" runat="server" />
<asp:Label ID="Label3" runat="server" />
