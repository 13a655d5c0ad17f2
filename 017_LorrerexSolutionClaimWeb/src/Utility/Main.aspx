<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Utility.BaseMain" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Claim</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblHello" runat="server" />
        <asp:Literal ID="litNews" runat="server" />
    </form>
</body>
</html>
