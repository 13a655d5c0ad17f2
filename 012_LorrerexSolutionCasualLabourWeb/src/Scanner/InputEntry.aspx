<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/CasualLabour/Scanner/ScannerMaster.master" Title="Input Entry" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseInputEntry" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="Panel1" runat="server"><asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<table>
<tr><td>Nric</td><td><asp:TextBox ID="txtNric" runat="server" onchange="__doPostBack(this.id,'')" /></td></tr>
<tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
<tr><td>P Card</td><td><asp:TextBox ID="txtCardNo" runat="server" /></td></tr>
<tr><td>Remark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
<tr><td>Date</td><td><asp:TextBox ID="txtDate" runat="server" /></td></tr>
<tr><td>Time In</td><td><asp:TextBox ID="txtTimeIn" runat="server" /></td></tr>
<tr><td>Time Out</td><td><asp:TextBox ID="txtTimeOut" runat="server" /></td></tr>
</table>
<asp:Button ID="btnScan" runat="server" Text="Scan" OnClick="btnScan_Click" />
<asp:Label ID="lblMessage" runat="server" />
</ContentTemplate></asp:UpdatePanel></asp:Panel>
</asp:Content>
