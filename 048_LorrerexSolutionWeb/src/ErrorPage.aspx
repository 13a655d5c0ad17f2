<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.ErrorPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Error</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="lblMessage" runat="server" /></h3>
        <table>
            <tr><td>Url</td><td><asp:Label ID="lblUrl" runat="server" /></td></tr>
            <tr><td>Source</td><td><asp:Label ID="lblSource" runat="server" /></td></tr>
            <tr><td>Type</td><td><asp:Label ID="lblType" runat="server" /></td></tr>
            <tr><td>Help</td><td><asp:Label ID="lblHelpLink" runat="server" /></td></tr>
        </table>
        <pre><asp:Literal ID="ltlErrDetail" runat="server" /></pre>
    </form>
</body>
</html>
