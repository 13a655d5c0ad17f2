<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.AddEntitlementSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="DivTop" runat="server"></div>
<asp:Label ID="lblBenSch" runat="server" />
<asp:Label ID="lblClmCode" runat="server" />
<asp:GridView ID="gvEntitlement" runat="server" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowDataBound="gvEntitlement_RowDataBound" OnRowDeleting="gvEntitlement_RowDeleting" OnRowEditing="gvEntitlement_RowEditing" OnRowUpdating="gvEntitlement_RowUpdating" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
</form>
</body>
</html>
