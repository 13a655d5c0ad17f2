<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Utility.Entitlement" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Claim</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainHeader" runat="server"></div>
        <table><tr id="trEmp" runat="server"><td></td></tr></table>
        <asp:Label ID="lblEmployee" runat="server" />
        <c0:UiMultiSelect ID="ddlEmployee" runat="server" />
        <c0:CustomTextBox ID="txtFilter1" runat="server" />
        <table><tr id="trClaimCode" runat="server"><td></td></tr></table>
        <asp:Label ID="lblClaimCode" runat="server" />
        <asp:DropDownList ID="ddlClaimCode" runat="server" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" AutoPostBack="true" />
        <c0:CustomTextBox ID="txtFilter2" runat="server" />
        <asp:GridView ID="gvEntitlement" runat="server" />
        <asp:GridView ID="gvSubEntitlement" runat="server" />
    </form>
</body>
</html>
