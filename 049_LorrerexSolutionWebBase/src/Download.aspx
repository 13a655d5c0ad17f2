<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseDownload" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Download</title></head>
<body>
<form id="form1" runat="server"></form>
</body>
</html>
