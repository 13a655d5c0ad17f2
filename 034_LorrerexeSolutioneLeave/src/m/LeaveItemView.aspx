<%@ Page Language="C#" MasterPageFile="~/eLeave/m/Mobile.master" Inherits="Lorrerex.eSolution.eLeave.m.LeaveItemView" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<form id="form1" runat="server">
</form>
</asp:Content>
