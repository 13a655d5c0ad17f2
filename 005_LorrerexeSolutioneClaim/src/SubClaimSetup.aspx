<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SubClaimSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvSubClaim" runat="server" OnRowCancelingEdit="gvSubClaim_RowCancelingEdit" OnRowDataBound="gvSubClaim_RowDataBound" OnRowDeleting="gvSubClaim_RowDeleting" OnRowEditing="gvSubClaim_RowEditing" OnRowUpdating="gvSubClaim_RowUpdating" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
