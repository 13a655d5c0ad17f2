<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailRouteSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlFlowGroup" runat="server" />
<asp:DropDownList ID="ddlQuery" runat="server" />
<asp:DropDownList ID="ddlEvent" runat="server" />
<asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
<asp:GridView ID="gvEmailRoute" runat="server" OnRowEditing="gvEmailRoute_RowEditing" OnRowDataBound="gvEmailRoute_RowDataBound" OnRowCancelingEdit="gvEmailRoute_RowCancelingEdit" OnRowUpdating="gvEmailRoute_RowUpdating" OnRowDeleting="gvEmailRoute_RowDeleting" />
<lx:TSButton ID="btnCreateRoute" runat="server" OnClick="btnCreateRoute_Click" />
</form>
</body>
</html>
