<%@ Page Title="Entitlement" Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.m.Entitlement" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<div id="divEmployee" runat="server"><asp:Label ID="lblEmployee" runat="server" Text="Employee" /> <asp:DropDownList ID="ddlEmployee" runat="server" /></div>
<asp:Label ID="lblClaimCode" runat="server" Text="Claim" /> <asp:DropDownList ID="ddlClaimCode" runat="server" />
<asp:LinkButton ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:ListView ID="lvEntitlement" runat="server">
<LayoutTemplate><table><tr><th>Claim</th><th>Entitlement</th><th>YTD Used</th><th>Pending</th><th>Balance</th></tr><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("[Claim Description]") %></td><td><%# Eval("[Entitlement]", "{0:#,##0.00}") %></td><td><%# Eval("[YTD Used]", "{0:#,##0.00}") %></td><td><%# Eval("[Pending]", "{0:#,##0.00}") %></td><td><%# Eval("[Balance]", "{0:#,##0.00}") %></td></tr></ItemTemplate>
</asp:ListView>
<div id="divSubEntHeader" runat="server">Sub Claim</div>
<div id="divSubEntContent" runat="server">
<asp:ListView ID="lvSubEntitlement" runat="server">
<LayoutTemplate><table><tr><th>Sub Claim</th><th>Entitlement</th><th>Used</th><th>Balance</th></tr><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("[Sub Claim Description]") %></td><td><%# Eval("[Entitlement]", "{0:#,##0.00}") %></td><td><%# Eval("[Used]", "{0:#,##0.00}") %></td><td><%# Eval("[Balance]", "{0:#,##0.00}") %></td></tr></ItemTemplate>
</asp:ListView>
</div>
</asp:Content>
