<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.SolutionBoard" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Solution Board</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="lblPageTitle" runat="server" Text="Modules" /></h3>
    <%-- the active modules (CFG_PARAM category Module, VALUE1 T) --%>
    <asp:DataList ID="dlInfo" runat="server">
        <ItemTemplate><%# Eval("CODE") %> <%# Eval("DESCRIPTION") %></ItemTemplate>
    </asp:DataList>
</form>
</body>
</html>
