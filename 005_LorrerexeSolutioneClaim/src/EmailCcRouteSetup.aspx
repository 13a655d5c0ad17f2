<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailCcRouteSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server"></div>
<asp:GridView ID="gvEmailCcRoute" runat="server" OnRowEditing="gvEmailCcRoute_RowEditing" OnRowDataBound="gvEmailCcRoute_RowDataBound" OnRowCancelingEdit="gvEmailCcRoute_RowCancelingEdit" OnRowUpdating="gvEmailCcRoute_RowUpdating" OnRowDeleting="gvEmailCcRoute_RowDeleting" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
