<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SetupGLTemplate" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Template Setup" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvTemplate" runat="server" OnRowEditing="gvTemplate_RowEditing" OnRowDataBound="gvTemplate_RowDataBound" OnRowUpdating="gvTemplate_RowUpdating" OnRowCancelingEdit="gvTemplate_RowCancelingEdit" OnRowDeleting="gvTemplate_RowDeleting" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
