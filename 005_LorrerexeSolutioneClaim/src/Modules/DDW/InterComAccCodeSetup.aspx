<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Modules.DDW.InterComAccCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Inter Company Account Code" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvAcctCode" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCancelingEdit="gvAcctCode_RowCancelingEdit" OnRowDataBound="gvAcctCode_RowDataBound" OnRowDeleting="gvAcctCode_RowDeleting" OnRowEditing="gvAcctCode_RowEditing" OnRowUpdating="gvAcctCode_RowUpdating"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="GL Account Code"><ItemTemplate><asp:Label ID="lblGlAccCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtGlAccCode" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="GL Account Description"><ItemTemplate><asp:Label ID="lblGlAccDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtGlAccDesc" runat="server" Text='<%# Eval("DESC") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Company"><ItemTemplate><asp:Label ID="lblCompanyCode" runat="server" Text='<%# Eval("COMPANY_CODE") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlCompanyCode" runat="server" DataSource='<%# DtCompanyCode %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</form>
</body>
</html>
