<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailNotificationSetup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<asp:GridView ID="gvApprover" runat="server" OnRowEditing="gvApprover_RowEditing" OnRowDataBound="gvApprover_RowDataBound" OnRowUpdating="gvApprover_RowUpdating" OnRowCancelingEdit="gvApprover_RowCancelingEdit" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
