<%@ Page Title="Submit Claim" Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.m.ClaimSelect" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:HiddenField ID="hidRejectReason" runat="server" />
<asp:Button ID="btnAction" runat="server" Text="Refresh" />
<asp:LinkButton ID="btnApply" runat="server" Text="Apply" Visible="false" />
<asp:LinkButton ID="btnView" runat="server" Text="View" />
<asp:Label ID="lblTransNo" runat="server" Text="Transaction No" /> <asp:TextBox ID="txtTransNo" runat="server" ReadOnly="true" />
<div id="divEmpNo" runat="server"><asp:Label ID="lblEmpNo" runat="server" Text="Employee" /> <asp:HiddenField ID="hidEmpNo" runat="server" /> <asp:TextBox ID="txtEmpNo" runat="server" ReadOnly="true" />
<span id="grpSearch" runat="server"><asp:LinkButton ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></span></div>
<div id="divEmp" runat="server" visible="false"><asp:Label ID="lblEmp" runat="server" Text="Employee" /> <asp:DropDownList ID="ddlEmployee" runat="server" /> <asp:LinkButton ID="btnSelect" runat="server" Text="Select" OnClick="btnSelect_Click" /></div>
<asp:Label ID="lblClaimCode" runat="server" Text="Claim" /> <asp:DropDownList ID="ddlClaimCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" />
</asp:Content>
