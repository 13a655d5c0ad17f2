<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/CasualLabour/Scanner/ScannerMaster.master" Title="Change Password" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseChangePassword" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="Panel1" runat="server">
<table>
<tr><td>Old Password</td><td><asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>New Password</td><td><asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>Confirm Password</td><td><asp:TextBox ID="txtConfirmPassword" runat="server" TextMode="Password" /></td></tr>
</table>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Label ID="lblMessage" runat="server" />
</asp:Panel>
</asp:Content>
