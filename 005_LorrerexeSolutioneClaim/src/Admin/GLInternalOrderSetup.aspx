<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Admin.GLInternalOrderSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:GridView ID="gvInOrder" runat="server" OnRowCancelingEdit="gvInOrder_RowCancelingEdit" OnRowCommand="gvInOrder_RowCommand" OnRowDataBound="gvInOrder_RowDataBound" OnRowDeleting="gvInOrder_RowDeleting" OnRowEditing="gvInOrder_RowEditing" OnRowUpdating="gvInOrder_RowUpdating" />
<uc:Pager ID="custPager" runat="server" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
