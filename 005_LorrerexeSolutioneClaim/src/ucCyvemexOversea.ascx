<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eClaim.ucCyvemexOversea" %>
<asp:DropDownList ID="ddlCountry" runat="server" />
<asp:TextBox ID="txtCostCentre" runat="server" />
