<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Highlight.News" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>News</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMain" runat="server">
            <asp:Literal ID="litNews" runat="server" />
        </div>
    </form>
</body>
</html>
