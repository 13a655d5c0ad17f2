<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Modules.MPL.GlAccCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvGlAccCode" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID,MEDICAL_CODE,SUBCODE" OnRowCancelingEdit="gvGlAccCode_RowCancelingEdit" OnRowDataBound="gvGlAccCode_RowDataBound" OnRowDeleting="gvGlAccCode_RowDeleting" OnRowEditing="gvGlAccCode_RowEditing" OnRowUpdating="gvGlAccCode_RowUpdating"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimType" runat="server" Text='<%# Eval("MEDICAL_CODE") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimType_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sub Claim"><ItemTemplate><asp:Label ID="lblSubClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlSubClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Account Type"><ItemTemplate><asp:Label ID="lblAccountType" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAccountType" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Account Code"><ItemTemplate><asp:Label ID="lblAccountCode" runat="server" Text='<%# Eval("ACCOUNT_CODE") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAccountCode" runat="server" Text='<%# Eval("ACCOUNT_CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Account Description"><ItemTemplate><asp:Label ID="lblAccountDesc" runat="server" Text='<%# Eval("ACCOUNT_DESC") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAccountDesc" runat="server" Text='<%# Eval("ACCOUNT_DESC") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Project Code"><ItemTemplate><asp:Label ID="lblProjectCode" runat="server" Text='<%# Eval("ADDITIONAL_ACCT_CODE") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtProjectCode" runat="server" Text='<%# Eval("ADDITIONAL_ACCT_CODE") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</form>
</body>
</html>
