<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.GLCSTCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Cost Centre" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvCstCode" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID,CODE" OnRowCancelingEdit="gvCstCode_RowCancelingEdit" OnRowDataBound="gvCstCode_RowDataBound" OnRowEditing="gvCstCode_RowEditing" OnRowUpdating="gvCstCode_RowUpdating"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Cost Centre"><ItemTemplate><asp:Label ID="lblCstCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Map Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("MAPCODE") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("MAPCODE") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
