<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseViewSessionSize" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Session Size</title></head>
<body>
<form id="form1" runat="server">
    <div id="dvShow" runat="server"></div>
</form>
</body>
</html>
