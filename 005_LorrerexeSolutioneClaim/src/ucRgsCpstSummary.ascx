<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucRgsCpstSummary" %>
<div id="divMain" runat="server"></div>
<div id="divHeader" runat="server"></div>
<asp:Label ID="lbl" runat="server" />
<asp:GridView ID="gvClaim" runat="server" />
