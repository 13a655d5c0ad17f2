<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Modules.MPL.GlAccCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvGlAccCode" runat="server" OnRowCancelingEdit="gvGlAccCode_RowCancelingEdit" OnRowDataBound="gvGlAccCode_RowDataBound" OnRowDeleting="gvGlAccCode_RowDeleting" OnRowEditing="gvGlAccCode_RowEditing" OnRowUpdating="gvGlAccCode_RowUpdating" />
<uc:Pager ID="custPager" runat="server" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
