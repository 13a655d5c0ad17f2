<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.GLMapping" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Mapping" />
<asp:GridView ID="gvGLMapping" runat="server" OnRowDataBound="gvGLMapping_RowDataBound" OnRowDeleting="gvGLMapping_RowDeleting" OnRowUpdating="gvGLMapping_RowUpdating" OnRowCommand="gvGLMapping_RowCommand" OnRowCancelingEdit="gvGLMapping_RowCancelingEdit" OnRowEditing="gvGLMapping_RowEditing" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
