<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Setup.BaseRateSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Rate Setup</title><script type="text/javascript">function ConfirmPopup(m) { return confirm(m); }</script></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" />
<asp:GridView ID="gvRate" runat="server" AutoGenerateColumns="false" OnRowCommand="gvRate_RowCommand" OnRowDataBound="gvRate_RowDataBound"
  OnRowEditing="gvRate_RowEditing" OnRowCancelingEdit="gvRate_RowCancelingEdit" OnRowUpdating="gvRate_RowUpdating" OnRowDeleting="gvRate_RowDeleting">
<Columns>
<asp:TemplateField><ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="btnEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate>
  <EditItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="btnUpdate" runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton ID="btnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Title"><ItemTemplate><%# Eval("CODE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtTitle" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><%# Eval("DESCRIPTION") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Active"><ItemTemplate><asp:CheckBox ID="chkActive" runat="server" Enabled="false" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkActive" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="btnDetail" runat="server" CommandName="Detail" CommandArgument='<%# Eval("ID") %>' Text="Detail" /> <asp:ImageButton ID="btnDelete" runat="server" CommandName="Delete" AlternateText="Delete" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
