<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/CasualLabour/Scanner/ScannerMaster.master" Title="Scan" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseScan" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<%-- The scripts BaseScan registers (InputTimer, InputCardTimer, ClearTimer) and the scan of a typed or read number: it goes to the
     server in hidEmpNo (a password box keeps no value), posted back by the box's ClientID, which Page_Load tells the step by. --%>
<script type="text/javascript">
function InputTimer() { document.getElementById('<%= txtEmpNo.ClientID %>').focus(); }
function InputCardTimer() { document.getElementById('<%= txtCardNo.ClientID %>').focus(); }
function ClearTimer() { document.getElementById('<%= txtEmpNo.ClientID %>').value = ''; InputTimer(); }
function ScanEmpNo(t) { document.getElementById('<%= hidEmpNo.ClientID %>').value = t.value; __doPostBack(t.id, ''); }
</script>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<div id="divTestMode" runat="server">Test mode: <c0:CustomTextBox ID="txtDate" runat="server" /></div>
<table>
<tr><td>Station</td><td><asp:DropDownList ID="ddlStation" runat="server" /></td></tr>
<tr><td>Emp No</td><td><asp:TextBox ID="txtEmpNo" runat="server" onchange="ScanEmpNo(this)" /><asp:HiddenField ID="hidEmpNo" runat="server" /><asp:HiddenField ID="hidIsCardProcess" runat="server" Value="0" /></td></tr>
</table>
<div id="divCardNo" runat="server">Card No <asp:TextBox ID="txtCardNo" runat="server" onchange="__doPostBack(this.id,'')" /></div>
<table>
<tr><td>Event</td><td><asp:Label ID="lblEvent" runat="server" /></td></tr>
<tr><td>Rate Type</td><td><asp:Label ID="lblRateType" runat="server" /></td></tr>
<tr><td>Date</td><td><asp:Label ID="lblDate" runat="server" /></td></tr>
<tr><td>Time In</td><td><asp:Label ID="lblTimeIn" runat="server" /></td></tr>
<tr><td>Time Out</td><td><asp:Label ID="lblTimeOut" runat="server" /></td></tr>
<tr><td>Status</td><td><asp:Label ID="lblStatus" runat="server" /></td></tr>
<tr><td><asp:Image ID="imgPhoto" runat="server" /></td><td><asp:Label ID="lblEmpName" runat="server" /> <asp:Label ID="lblEmpType" runat="server" /></td></tr>
</table>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
