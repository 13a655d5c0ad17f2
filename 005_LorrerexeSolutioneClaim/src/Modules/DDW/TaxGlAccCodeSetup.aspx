<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaxGlAccCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.Modules.DDW.TaxGlAccCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvAcctCode" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowEditing="gvAcctCode_RowEditing" OnRowDataBound="gvAcctCode_RowDataBound" OnRowUpdating="gvAcctCode_RowUpdating" OnRowCancelingEdit="gvAcctCode_RowCancelingEdit" OnRowDeleting="gvAcctCode_RowDeleting" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="GL Account Code"><ItemTemplate><%# Eval("CODE") %></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtAccCode" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><%# Eval("DESC") %></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtAccDesc" runat="server" Text='<%# Eval("DESC") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Tax Code"><ItemTemplate><%# Eval("MAPCODE") %></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlTaxCode" runat="server" DataSource='<%# DtTaxCode %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" Text="Add Row" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
