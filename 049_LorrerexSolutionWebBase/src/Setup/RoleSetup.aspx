<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseRoleSetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Role Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblEmp" runat="server" Text="Employee" /> <asp:TextBox ID="txtEmpNo" runat="server" /> <asp:HiddenField ID="hidEmpNo" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /> <asp:Label ID="valEmpName" runat="server" />
    <%-- module, flow, then one query column per role; built by the page --%>
    <lw:BaseCustomGridView ID="gv" runat="server" AutoGenerateColumns="false" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
