<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Download2" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">

</form>
</body>
</html>
