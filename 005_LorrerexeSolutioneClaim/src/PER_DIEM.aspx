<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.PER_DIEM" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlCountryCode" runat="server" OnSelectedIndexChanged="ddlCountryCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="gvPerDiem" runat="server" OnRowCancelingEdit="gvPerDiem_RowCancelingEdit" OnRowCommand="gvPerDiem_RowCommand" OnRowDataBound="gvPerDiem_RowDataBound" OnRowDeleting="gvPerDiem_RowDeleting" OnRowEditing="gvPerDiem_RowEditing" OnRowUpdating="gvPerDiem_RowUpdating" />
<lx:TSButton ID="btnAdd" runat="server" OnClick="btnAdd_Click" />
</form>
</body>
</html>
