<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseIncentiveSetup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Incentive Setup</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblCode" runat="server" Text="Code" AssociatedControlID="ddlCode" />
<asp:DropDownList ID="ddlCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCode_SelectedIndexChanged" />
<%-- Up and Down pass "ID,SORT_NO"; the keys are the ID first and SORT_NO second. --%>
<asp:GridView ID="gvIncentive" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,SORT_NO" ShowHeaderWhenEmpty="true"
  OnRowCommand="gvIncentive_RowCommand" OnRowDataBound="gvIncentive_RowDataBound" OnRowEditing="gvIncentive_RowEditing"
  OnRowCancelingEdit="gvIncentive_RowCancelingEdit" OnRowUpdating="gvIncentive_RowUpdating" OnRowDeleting="gvIncentive_RowDeleting">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" CommandName="Add" Text="Add" /></HeaderTemplate>
<ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" />
<asp:LinkButton ID="lbtnUp" runat="server" CommandName="Up" CommandArgument='<%# Eval("ID") + "," + Eval("SORT_NO") %>' Text="Up" /> <asp:LinkButton ID="lbtnDown" runat="server" CommandName="Down" CommandArgument='<%# Eval("ID") + "," + Eval("SORT_NO") %>' Text="Down" /></ItemTemplate>
<EditItemTemplate><asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Code"><ItemTemplate><%# Eval("CODE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Amount"><ItemTemplate><%# Eval("AMT") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtAmount" runat="server" Text='<%# Eval("AMT") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Filter"><ItemTemplate><%# Eval("FILTER") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFilter" runat="server" Text='<%# Eval("FILTER") %>' /></EditItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
