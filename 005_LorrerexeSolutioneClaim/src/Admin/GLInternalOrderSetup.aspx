<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Admin.GLInternalOrderSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Internal Order" EnableViewState="false" />
<asp:GridView ID="gvInOrder" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID,MAPCODE,DEPARTMENT" OnRowCancelingEdit="gvInOrder_RowCancelingEdit" OnRowCommand="gvInOrder_RowCommand" OnRowDataBound="gvInOrder_RowDataBound" OnRowDeleting="gvInOrder_RowDeleting" OnRowEditing="gvInOrder_RowEditing" OnRowUpdating="gvInOrder_RowUpdating"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Internal Order"><ItemTemplate><asp:Label ID="lblInOrder" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtInOrder" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="GL Account"><ItemTemplate><asp:Label ID="lblGlAcc" runat="server" Text='<%# Eval("MAPCODE") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlGlAcc" runat="server" DataSource='<%# dtGlAcc %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Cost Centre"><ItemTemplate><asp:Label ID="lblGlCstCtr" runat="server" Text='<%# Eval("DEPARTMENT") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlGlCstCtr" runat="server" DataSource='<%# dtGlCstCtr %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:ButtonField CommandName="Delete" Text="Delete" />
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</form>
</body>
</html>
