<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.ViewMap" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:Label ID="lblDate" runat="server" />
<asp:Label ID="lblTime" runat="server" />
<asp:Label ID="lblLocation" runat="server" />
<asp:Label ID="lblEmp" runat="server" />
<asp:LinkButton ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</asp:Content>
