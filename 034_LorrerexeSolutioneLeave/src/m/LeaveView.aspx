<%@ Page Language="C#" MasterPageFile="~/eLeave/m/Mobile.master" Inherits="Lorrerex.eSolution.eLeave.m.LeaveView" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<form id="form1" runat="server">
<asp:ListView ID="ListView1" runat="server"><LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate><ItemTemplate></ItemTemplate></asp:ListView>
</form>
</asp:Content>
