<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.m.Main" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Main</title></head>
<body>
<form id="form1" runat="server"></form>
</body>
</html>
