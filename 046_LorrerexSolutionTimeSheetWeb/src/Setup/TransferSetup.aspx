<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseTransferSetup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Transfer Setup</title></head>
<body>
<form id="form1" runat="server">
<%-- The Transfer mapping (BRIRENEX_TRANSFER) of the query picked here; rows without a query when the list is empty. --%>
<asp:Label ID="lblQueries" runat="server" Text="Query" AssociatedControlID="ddlQueries" />
<asp:DropDownList ID="ddlQueries" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlQueries_SelectedIndexChanged" />
<c0:BaseCustomGridView ID="gvTransfer" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" AddEmptyHeaders="false"
  OnRowCommand="gvTransfer_RowCommand" OnRowDataBound="gvTransfer_RowDataBound" OnRowEditing="gvTransfer_RowEditing"
  OnRowCancelingEdit="gvTransfer_RowCancelingEdit" OnRowUpdating="gvTransfer_RowUpdating" OnRowDeleting="gvTransfer_RowDeleting">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" CommandName="Add" Text="Add" /></HeaderTemplate>
<ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
<EditItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Selected"><ItemTemplate><asp:HiddenField ID="hidSelected" runat="server" Value='<%# Eval("SELECTED") %>' /><asp:CheckBox ID="chkSelected" runat="server" Enabled="false" /></ItemTemplate>
<EditItemTemplate><asp:HiddenField ID="hidSelected" runat="server" Value='<%# Eval("SELECTED") %>' /><asp:CheckBox ID="chkSelected" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="No"><ItemTemplate><%# Eval("NO") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtNo" runat="server" Text='<%# Eval("NO") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Component"><ItemTemplate><%# Eval("COMPONENT") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtComponent" runat="server" Text='<%# Eval("COMPONENT") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Map Field"><ItemTemplate><%# Eval("MAP_FIELD") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtMapField" runat="server" Text='<%# Eval("MAP_FIELD") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Map Ref"><ItemTemplate><%# Eval("MAP_REF") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtMapRef" runat="server" Text='<%# Eval("MAP_REF") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Display Name"><ItemTemplate><%# Eval("DISPLAY_NAME") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDisplayName" runat="server" Text='<%# Eval("DISPLAY_NAME") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Width"><ItemTemplate><%# Eval("WIDTH") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtWidth" runat="server" Text='<%# Eval("WIDTH") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Link C"><ItemTemplate><%# Eval("LINK_C") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtLinkC" runat="server" Text='<%# Eval("LINK_C") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Link L"><ItemTemplate><%# Eval("LINK_L") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtLinkL" runat="server" Text='<%# Eval("LINK_L") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Query"><ItemTemplate><%# Eval("QUERY") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtQuery" runat="server" Text='<%# Eval("QUERY") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Formula"><ItemTemplate><%# Eval("FORMULA") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFormula" runat="server" Text='<%# Eval("FORMULA") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Query Filter"><ItemTemplate><%# Eval("QUERY_FILTER") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtQueryFilter" runat="server" Text='<%# Eval("QUERY_FILTER") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Transfer Filter"><ItemTemplate><%# Eval("TRANSFER_FILTER") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtTransferFilter" runat="server" Text='<%# Eval("TRANSFER_FILTER") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date From"><ItemTemplate><%# Eval("DATE_FROM", "{0:yyyy-MM-dd}") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDateFrom" runat="server" Text='<%# Eval("DATE_FROM", "{0:yyyy-MM-dd}") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date To"><ItemTemplate><%# Eval("DATE_TO", "{0:yyyy-MM-dd}") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDateTo" runat="server" Text='<%# Eval("DATE_TO", "{0:yyyy-MM-dd}") %>' /></EditItemTemplate></asp:TemplateField>
</Columns>
</c0:BaseCustomGridView>
</form>
</body>
</html>
