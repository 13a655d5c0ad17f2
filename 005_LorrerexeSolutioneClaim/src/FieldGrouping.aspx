<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.FieldGrouping" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server">
Claim <asp:DropDownList ID="ddlClaimCode" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" AutoPostBack="true" />
Sub Claim <asp:DropDownList ID="ddlSubClaim" runat="server" DataTextField="SUBCLAIM" DataValueField="CODE" OnSelectedIndexChanged="ddlSubClaim_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="gvGroupField" runat="server" AutoGenerateColumns="false" DataKeyNames="EROWID,GROWID" OnRowCancelingEdit="gvGroupField_RowCancelingEdit" OnRowDataBound="gvGroupField_RowDataBound" OnRowDeleting="gvGroupField_RowDeleting" OnRowEditing="gvGroupField_RowEditing" OnRowUpdating="gvGroupField_RowUpdating"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Group Name"><ItemTemplate><asp:Label ID="lblGroupName" runat="server" Text='<%# Eval("GROUP_NAME") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtGroupName" runat="server" Text='<%# Eval("GROUP_NAME") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Column"><ItemTemplate><asp:Label ID="lblColumnName" runat="server" Text='<%# Eval("COLUMN_NAME") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlColumnName" runat="server" DataSource='<%# dvTemplate %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Required"><ItemTemplate><asp:Label ID="lblRequiredField" runat="server" Text='<%# Eval("REQUIRED") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkReqField" runat="server" Checked='<%# Convert.ToString(Eval("REQUIRED")) == "1" || Convert.ToString(Eval("REQUIRED")) == "True" %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
</form>
</body>
</html>
