<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.AdjustEntitlement" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<table id="tbControl" runat="server"><tr><td></td></tr></table>
<table><tr><td id="trYear" runat="server"></td></tr></table>
<asp:DropDownList ID="ddlYear" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<table><tr><td id="tdEmp" runat="server"></td></tr></table>
<asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<table><tr><td id="tdClaimCode" runat="server"></td></tr></table>
<asp:DropDownList ID="ddlClaimCode" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlClaimCode_OnSelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvEntitlement" runat="server" OnRowDataBound="gvEntitlement_RowDataBound" OnRowEditing="gvEntitlement_RowEditing" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowUpdating="gvEntitlement_RowUpdating" OnRowDeleting="gvEntitlement_RowDeleting" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<lx:TSButton ID="btnCopy" runat="server" OnClick="btnCopy_Click" />
<lx:TSButton ID="btnUpload" runat="server" OnClick="btnUpload_Click" />
</form>
</body>
</html>
