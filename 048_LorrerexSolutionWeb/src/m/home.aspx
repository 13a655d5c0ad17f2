<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.m.Home" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Home</title></head>
<body>
<form id="form1" runat="server">
    <asp:ListView ID="lvModule" runat="server">
        <LayoutTemplate><ul><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></ul></LayoutTemplate>
        <ItemTemplate><li><asp:HyperLink ID="lnkModule" runat="server" NavigateUrl='<%# Eval("PAGE") %>' Text='<%# Eval("CODE") %>' /></li></ItemTemplate>
    </asp:ListView>
</form>
</body>
</html>
