<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.MultiTextBox" %>
<asp:GridView ID="gvMTI" runat="server" AutoGenerateColumns="false" />
