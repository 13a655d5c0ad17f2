<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseRawSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Raw Setup</title></head>
<body>
<form id="form1" runat="server">
<%-- TimeSheet's raw parameters (CFG_PARAM category raw) of the template picked here (their Value 2). --%>
<asp:Label ID="lblTemplateID" runat="server" Text="Template" AssociatedControlID="ddlTemplateID" />
<asp:DropDownList ID="ddlTemplateID" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTemplateID_SelectedIndexChanged" />
<asp:GridView ID="gvLayout" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true"
  OnRowCommand="gvLayout_RowCommand" OnRowDataBound="gvLayout_RowDataBound" OnRowEditing="gvLayout_RowEditing"
  OnRowCancelingEdit="gvLayout_RowCancelingEdit" OnRowUpdating="gvLayout_RowUpdating" OnRowDeleting="gvLayout_RowDeleting">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:LinkButton ID="lbtnInsert" runat="server" CommandName="Insert" Text="Add" /></HeaderTemplate>
<ItemTemplate><asp:HiddenField ID="hidUniqueId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
<EditItemTemplate><asp:HiddenField ID="hidUniqueId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Code"><ItemTemplate><%# Eval("CODE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Value"><ItemTemplate><%# Eval("VALUE1") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtValue1" runat="server" Text='<%# Eval("VALUE1") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Template"><ItemTemplate><%# Eval("VALUE2") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtValue2" runat="server" Text='<%# Eval("VALUE2") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Value 3"><ItemTemplate><%# Eval("VALUE3") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtValue3" runat="server" Text='<%# Eval("VALUE3") %>' /></EditItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
