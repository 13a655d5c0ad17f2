<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Default" %>
<!DOCTYPE html>
<html>
<head>
    <title>Solution</title>
</head>
<body style="margin:0">
    <iframe id="iFrame1" runat="server" src="SignIn.aspx" style="border:0;width:100%;height:100vh"></iframe>
</body>
</html>
