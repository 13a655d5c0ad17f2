<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DebitCreditGlAccCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.Modules.DDW.DebitCreditGlAccCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Debit/Credit GL Account Code" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvGlAccCode" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvGlAccCode_RowDataBound" OnRowDeleting="gvGlAccCode_RowDeleting" OnRowUpdating="gvGlAccCode_RowUpdating" OnRowCommand="gvGlAccCode_RowCommand" OnRowCancelingEdit="gvGlAccCode_RowCancelingEdit" OnRowEditing="gvGlAccCode_RowEditing" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
<asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
<asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimType" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimType" runat="server" DataSource='<%# ClaimType %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Debit Account Code"><ItemTemplate><%# Eval("ACCOUNT_CODE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDebitAcctCode" runat="server" Text='<%# Eval("ACCOUNT_CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Credit Account Code"><ItemTemplate><%# Eval("ADDITIONAL_ACCT_CODE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCreditAcctCode" runat="server" Text='<%# Eval("ADDITIONAL_ACCT_CODE") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" Text="Add Row" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
