<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.BarChart" %>
<asp:Image ID="imgBarChat" runat="server" />
