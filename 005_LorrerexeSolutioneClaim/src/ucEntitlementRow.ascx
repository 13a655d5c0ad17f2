<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucEntitlementRow" %>
<asp:GridView ID="gvEnt" runat="server" OnRowDataBound="gvEnt_RowDataBound" />
