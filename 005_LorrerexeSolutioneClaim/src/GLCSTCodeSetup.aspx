<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.GLCSTCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvCstCode" runat="server" OnRowCancelingEdit="gvCstCode_RowCancelingEdit" OnRowDataBound="gvCstCode_RowDataBound" OnRowEditing="gvCstCode_RowEditing" OnRowUpdating="gvCstCode_RowUpdating" />
<uc:Pager ID="custPager" runat="server" />
</form>
</body>
</html>
