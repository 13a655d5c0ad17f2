<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Application.GetGstPercent" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Claim</title>
</head>
<body>
    <form id="form1" runat="server">

    </form>
</body>
</html>
