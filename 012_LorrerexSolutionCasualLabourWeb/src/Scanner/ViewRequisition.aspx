<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/CasualLabour/Scanner/ScannerMaster.master" Title="View Requisition" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseViewRequisition" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="Panel1" runat="server"><asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<table>
<tr><td>Date</td><td><c0:CustomTextBox ID="txtStartDate" runat="server" /> to <c0:CustomTextBox ID="txtEndDate" runat="server" /></td></tr>
<tr><td>Emp No</td><td><asp:TextBox ID="txtEmp" runat="server" onchange="__doPostBack(this.id,'')" /> <asp:DropDownList ID="ddlEmp" runat="server" onchange="__doPostBack(this.id,'')" /></td></tr>
</table>
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:GridView ID="gvRequisition" runat="server" />
</ContentTemplate></asp:UpdatePanel></asp:Panel>
</asp:Content>
