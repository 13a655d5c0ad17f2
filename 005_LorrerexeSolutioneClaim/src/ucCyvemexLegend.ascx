<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucCyvemexLegend" %>
<asp:Panel ID="pnlLegend" runat="server" />
