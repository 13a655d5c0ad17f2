<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eCrew.UserControl.CrewColorLegend" %>
<asp:Label ID="lblLegend" runat="server" Text="Legend" />
<asp:DataList ID="dtlLegend" runat="server" RepeatDirection="Horizontal">
<ItemTemplate><span style="background-color:<%# Eval("COLOR") %>">&nbsp;&nbsp;&nbsp;</span> <%# Eval("DESC") %></ItemTemplate>
</asp:DataList>
