<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EntitlementSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="DivTop" runat="server"></div>
<asp:DropDownList ID="ddlBenefitScheme" runat="server" OnSelectedIndexChanged="ddlBenefitScheme_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" />
<asp:Button ID="btnEdit" runat="server" OnClick="btnEdit_Click" />
<asp:Button ID="btnDelete" runat="server" OnClick="btnDelete_Click" />
<asp:GridView ID="gvEntitlement" runat="server" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowDataBound="gvEntitlement_RowDataBound" OnRowDeleting="gvEntitlement_RowDeleting" OnRowEditing="gvEntitlement_RowEditing" OnRowUpdating="gvEntitlement_RowUpdating" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<div id="divSetup" runat="server"></div>
<asp:TextBox ID="txtBenefitScheme" runat="server" />
<asp:TextBox ID="txtDesc" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btnCommand_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
</form>
</body>
</html>
