<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.FieldGrouping" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlClaimCode" runat="server" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlSubClaim" runat="server" OnSelectedIndexChanged="ddlSubClaim_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="gvGroupField" runat="server" OnRowCancelingEdit="gvGroupField_RowCancelingEdit" OnRowDataBound="gvGroupField_RowDataBound" OnRowDeleting="gvGroupField_RowDeleting" OnRowEditing="gvGroupField_RowEditing" OnRowUpdating="gvGroupField_RowUpdating" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
