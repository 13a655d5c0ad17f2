<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseDashboard2" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Dashboard</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:Label ID="lblTitle" runat="server" Text="Dashboard" />
    <lw:BaseUiDialog ID="udHide" runat="server" />
    <asp:PlaceHolder ID="phDashBoard" runat="server" />
</form>
</body>
</html>
