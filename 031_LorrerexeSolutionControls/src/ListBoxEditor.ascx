<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.ListBoxEditor" %>
<asp:ListBox ID="lbItems" runat="server" SelectionMode="Multiple" />
<asp:HiddenField ID="hidText" runat="server" />
<asp:TextBox ID="txtText" runat="server" />
<asp:TextBox ID="txtValue" runat="server" />
