<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.HomeMileageSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server"></div>
<asp:GridView ID="gvEmailMapping" runat="server" OnRowEditing="gvEmailMapping_RowEditing" OnRowDataBound="gvEmailMapping_RowDataBound" OnRowCancelingEdit="gvEmailMapping_RowCancelingEdit" OnRowUpdating="gvEmailMapping_RowUpdating" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
