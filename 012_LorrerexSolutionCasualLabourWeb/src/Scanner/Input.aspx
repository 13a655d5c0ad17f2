<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/CasualLabour/Scanner/ScannerMaster.master" Title="Input" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseInput" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="Panel1" runat="server"><asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<table>
<tr><td>Date</td><td><c0:CustomTextBox ID="txtDate" runat="server" /></td></tr>
<tr><td>Emp No</td><td><asp:TextBox ID="txtEmp" runat="server" onchange="__doPostBack(this.id,'')" /> <asp:DropDownList ID="ddlEmp" runat="server" onchange="__doPostBack(this.id,'')" /></td></tr>
<tr><td>Station</td><td><asp:DropDownList ID="ddlStation" runat="server" /></td></tr>
</table>
<asp:Button ID="btnScan" runat="server" Text="Scan" OnClick="btnScan_Click" />
<table>
<tr><td>Event</td><td><asp:Label ID="lblEvent" runat="server" /></td></tr>
<tr><td>Rate Type</td><td><asp:Label ID="lblRateType" runat="server" /></td></tr>
<tr><td>Date</td><td><asp:Label ID="lblDate" runat="server" /></td></tr>
<tr><td>Time In</td><td><asp:Label ID="lblTimeIn" runat="server" /></td></tr>
<tr><td>Time Out</td><td><asp:Label ID="lblTimeOut" runat="server" /></td></tr>
<tr><td>Status</td><td><asp:Label ID="lblStatus" runat="server" /></td></tr>
<tr><td><asp:Image ID="imgPhoto" runat="server" /></td><td><asp:Label ID="lblEmpName" runat="server" /> <asp:Label ID="lblEmpType" runat="server" /></td></tr>
</table>
</ContentTemplate></asp:UpdatePanel></asp:Panel>
</asp:Content>
