<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucInfoLegend" %>
<asp:Label ID="lblHeader" runat="server" />
<asp:Panel ID="pnlLegend" runat="server" />
