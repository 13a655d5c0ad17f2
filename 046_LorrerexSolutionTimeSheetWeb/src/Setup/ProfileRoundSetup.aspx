<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseProfileRoundSetup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Rounding Profile</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblProfile" runat="server" Text="Profile" AssociatedControlID="ddlProfile" />
<asp:DropDownList ID="ddlProfile" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProfile_SelectedIndexChanged" />
<%-- Category: the rounding categories of 045's shift rounding (TI, TO, LT, UT, OT, OTTI, DR, ALW). Up and Down pass "ID,SORT_NO". --%>
<asp:GridView ID="gvRoundProfile" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,SORT_NO" ShowHeaderWhenEmpty="true"
  OnRowCommand="gvRoundProfile_RowCommand" OnRowDataBound="gvRoundProfile_RowDataBound" OnRowEditing="gvRoundProfile_RowEditing"
  OnRowCancelingEdit="gvRoundProfile_RowCancelingEdit" OnRowUpdating="gvRoundProfile_RowUpdating" OnRowDeleting="gvRoundProfile_RowDeleting">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" CommandName="Add" Text="Add" /></HeaderTemplate>
<ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" />
<asp:LinkButton ID="lbtnUp" runat="server" CommandName="Up" CommandArgument='<%# Eval("ID") + "," + Eval("SORT_NO") %>' Text="Up" /> <asp:LinkButton ID="lbtnDown" runat="server" CommandName="Down" CommandArgument='<%# Eval("ID") + "," + Eval("SORT_NO") %>' Text="Down" /></ItemTemplate>
<EditItemTemplate><asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Profile"><ItemTemplate><%# Eval("PROFILE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtProfile" runat="server" Text='<%# Eval("PROFILE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category"><ItemTemplate><%# Eval("CATEGORY") %></ItemTemplate>
<EditItemTemplate><asp:HiddenField ID="hidCategory" runat="server" Value='<%# Eval("CATEGORY") %>' /><asp:DropDownList ID="ddlCategory" runat="server"><asp:ListItem Value="TI" Text="TI" /><asp:ListItem Value="TO" Text="TO" /><asp:ListItem Value="LT" Text="LT" /><asp:ListItem Value="UT" Text="UT" /><asp:ListItem Value="OT" Text="OT" /><asp:ListItem Value="OTTI" Text="OTTI" /><asp:ListItem Value="DR" Text="DR" /><asp:ListItem Value="ALW" Text="ALW" /></asp:DropDownList></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Employee Field"><ItemTemplate><%# Eval("EMP_FIELD") %></ItemTemplate><EditItemTemplate><asp:HiddenField ID="hidEmpField" runat="server" Value='<%# Eval("EMP_FIELD") %>' /><asp:DropDownList ID="ddlEmpField" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Employee Value"><ItemTemplate><%# Eval("EMP_VALUE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtEmpValue" runat="server" Text='<%# Eval("EMP_VALUE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="From"><ItemTemplate><%# Eval("FROM") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtFrom" runat="server" Text='<%# Eval("FROM") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To"><ItemTemplate><%# Eval("TO") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtTo" runat="server" Text='<%# Eval("TO") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Round Hours"><ItemTemplate><%# Eval("RND_HRS") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtRoundHours" runat="server" Text='<%# Eval("RND_HRS") %>' /></EditItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
