<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Close" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Solution</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>You have signed out. <a href="SignIn.aspx">Sign in again</a></p>
        <input type="hidden" id="hidADMenu" runat="server" />
        <input type="hidden" id="hidCloseBrowser" runat="server" />
        <input type="hidden" id="hidTimeOut" runat="server" />
    </form>
</body>
</html>
