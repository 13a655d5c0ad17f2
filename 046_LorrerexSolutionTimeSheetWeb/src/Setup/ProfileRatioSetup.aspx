<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseProfileRatioSetup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Ratio Profile</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblProfile" runat="server" Text="Profile" AssociatedControlID="ddlProfile" />
<asp:DropDownList ID="ddlProfile" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProfile_SelectedIndexChanged" />
<%-- Category: the ratio categories a shift's ratio profile is read by (OT, DR; the page adds LIEU when lieu_code is set). --%>
<asp:GridView ID="gvRatioProfile" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
  OnRowCommand="gvRatioProfile_RowCommand" OnRowDataBound="gvRatioProfile_RowDataBound" OnRowEditing="gvRatioProfile_RowEditing"
  OnRowCancelingEdit="gvRatioProfile_RowCancelingEdit" OnRowUpdating="gvRatioProfile_RowUpdating" OnRowDeleting="gvRatioProfile_RowDeleting">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" CommandName="Add" Text="Add" /></HeaderTemplate>
<ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
<EditItemTemplate><asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Profile"><ItemTemplate><%# Eval("PROFILE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtProfile" runat="server" Text='<%# Eval("PROFILE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category"><ItemTemplate><%# Eval("CATEGORY") %></ItemTemplate>
<EditItemTemplate><asp:HiddenField ID="hidCategory" runat="server" Value='<%# Eval("CATEGORY") %>' /><asp:DropDownList ID="ddlCategory" runat="server"><asp:ListItem Value="OT" Text="OT" /><asp:ListItem Value="DR" Text="DR" /></asp:DropDownList></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Genre"><ItemTemplate><%# Eval("GENRE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtGenre" runat="server" Text='<%# Eval("GENRE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Employee Field"><ItemTemplate><%# Eval("EMP_FIELD") %></ItemTemplate><EditItemTemplate><asp:HiddenField ID="hidEmpField" runat="server" Value='<%# Eval("EMP_FIELD") %>' /><asp:DropDownList ID="ddlEmpField" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Employee Value"><ItemTemplate><%# Eval("EMP_VALUE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtEmpValue" runat="server" Text='<%# Eval("EMP_VALUE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Ceiling"><ItemTemplate><%# Eval("CEILING") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtCeiling" runat="server" Text='<%# Eval("CEILING") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rate"><ItemTemplate><%# Eval("RATE") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtRate" runat="server" Text='<%# Eval("RATE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Fixed Rate"><ItemTemplate><%# Eval("FIXED_RATE") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtFixedRate" runat="server" Text='<%# Eval("FIXED_RATE") %>' /></EditItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
