<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.AllowJobLevelSetup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Allow Job Level Setup" />
<div id="divTop" runat="server"></div>
<asp:GridView ID="gvAllowance" runat="server" OnRowDataBound="gvAllowance_RowDataBound" OnRowDeleting="gvAllowance_RowDeleting" OnRowUpdating="gvAllowance_RowUpdating" OnRowCommand="gvAllowance_RowCommand" OnRowCancelingEdit="gvAllowance_RowCancelingEdit" OnRowEditing="gvAllowance_RowEditing" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
