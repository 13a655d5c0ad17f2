<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/m/Flatty.Master" Inherits="Lorrerex.Solution.Web.m.Home" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
    <asp:ListView ID="lvModule" runat="server">
        <LayoutTemplate><ul><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></ul></LayoutTemplate>
        <ItemTemplate><li><asp:HyperLink ID="lnkModule" runat="server" NavigateUrl='<%# Eval("PAGE") %>' Text='<%# Eval("CODE") %>' /></li></ItemTemplate>
    </asp:ListView>
</asp:Content>
