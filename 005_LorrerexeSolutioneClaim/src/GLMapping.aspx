<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.GLMapping" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Mapping" />
<asp:GridView ID="gvGLMapping" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvGLMapping_RowDataBound" OnRowDeleting="gvGLMapping_RowDeleting" OnRowUpdating="gvGLMapping_RowUpdating" OnRowCommand="gvGLMapping_RowCommand" OnRowCancelingEdit="gvGLMapping_RowCancelingEdit" OnRowEditing="gvGLMapping_RowEditing"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimType" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimType" runat="server" DataSource='<%# dtClaimType %>' DataTextField="NAME" DataValueField="ID" SelectedValue='<%# Eval("MEDICAL_CODE").ToString().Trim() %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sub Claim"><ItemTemplate><asp:Label ID="lblSubClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlSubClaim" runat="server" DataSource='<%# dtSubClaim %>' DataTextField="NAME" DataValueField="ID" SelectedValue='<%# Eval("SUBCODE").ToString().Trim() %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblField" runat="server" Text='<%# Eval("FIELD") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtField" runat="server" Text='<%# Eval("FIELD") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Account Code"><ItemTemplate><asp:Label ID="lblAcctCode" runat="server" Text='<%# Eval("ACCOUNT_CODE") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAcctCode" runat="server" Text='<%# Eval("ACCOUNT_CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Account Description"><ItemTemplate><asp:Label ID="lblAcctDesc" runat="server" Text='<%# Eval("ACCOUNT_DESC") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAcctDesc" runat="server" Text='<%# Eval("ACCOUNT_DESC") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</form>
</body>
</html>
