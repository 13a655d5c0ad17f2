<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Modules.DDW.InterComAccCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvAcctCode" runat="server" OnRowCancelingEdit="gvAcctCode_RowCancelingEdit" OnRowDataBound="gvAcctCode_RowDataBound" OnRowDeleting="gvAcctCode_RowDeleting" OnRowEditing="gvAcctCode_RowEditing" OnRowUpdating="gvAcctCode_RowUpdating" />
<uc:Pager ID="custPager" runat="server" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
