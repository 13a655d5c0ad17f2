<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseLoadBoxDashboard" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Dashboard</title></head>
<body>
<form id="form1" runat="server">
    <table>
        <tr id="trCount" runat="server"><td><asp:LinkButton ID="lbtnCount" runat="server" /> <asp:Label ID="lblText" runat="server" /></td></tr>
        <tr id="trDetail" runat="server"><td><lw:BaseCustomGridView ID="gv" runat="server" AutoGenerateColumns="true" /></td></tr>
    </table>
</form>
</body>
</html>
