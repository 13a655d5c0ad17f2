<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseDashboard" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Dashboard</title></head>
<body>
<%-- each module's tile (BaseDashboard) loads its summary from LoadDashBoard.aspx with jQuery --%>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:Label ID="lblTitle" runat="server" Text="Dashboard" />
    <div id="divParam" runat="server"></div>
    <div class="grid-stack"><asp:PlaceHolder ID="summaryControls" runat="server" /></div>
</form>
</body>
</html>
