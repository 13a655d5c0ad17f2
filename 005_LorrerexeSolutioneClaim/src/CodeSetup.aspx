<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.CodeSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlCodeCategory" runat="server" OnSelectedIndexChanged="ddlCodeCategory_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddCat" runat="server" OnClick="btnAddCat_Click" />
<asp:Button ID="btnEditCat" runat="server" OnClick="btnEditCat_Click" />
<asp:Button ID="btnDeleteCat" runat="server" OnClick="btnDeleteCat_Click" />
<asp:GridView ID="gvCode" runat="server" OnRowCancelingEdit="gvCode_RowCancelingEdit" OnRowCommand="gvCode_RowCommand" OnRowDeleting="gvCode_RowDeleting" OnRowEditing="gvCode_RowEditing" OnRowUpdating="gvCode_RowUpdating" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<div id="divSetup" runat="server"></div>
<asp:TextBox ID="txtCat" runat="server" />
<asp:TextBox ID="txtCatDesc" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
<asp:CheckBox ID="cbProcessExisting" runat="server" />
<asp:Label ID="lbl" runat="server" />
<asp:Button ID="btnConfirm" runat="server" OnClick="btnConfirm_Click" />
</form>
</body>
</html>
