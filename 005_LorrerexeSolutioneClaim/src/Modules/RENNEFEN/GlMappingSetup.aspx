<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Modules.RENNEFEN.GlMappingSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="DivTop" runat="server"></div>
<asp:GridView ID="gvMapping" runat="server" OnRowDataBound="gvMapping_RowDataBound" OnRowUpdating="gvMapping_RowUpdating" OnRowEditing="gvMapping_RowEditing" OnRowCancelingEdit="gvMapping_RowCancelingEdit" OnRowDeleting="gvMapping_RowDeleting" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
