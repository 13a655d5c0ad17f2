<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/CasualLabour/Scanner/ScannerMaster.master" Title="View Entry" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseViewEntry" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="Panel1" runat="server"><asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<table>
<tr><td>Date</td><td><c0:CustomTextBox ID="txtDate" runat="server" /></td></tr>
<tr><td>Nric</td><td><asp:TextBox ID="txtNric" runat="server" /></td></tr>
</table>
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Button ID="btnScan" runat="server" Text="Scan" OnClick="btnScan_Click" />
<asp:GridView ID="gvEntry" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" id="chkRow" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Nric"><ItemTemplate><asp:Label ID="lblNric" runat="server" Text='<%# Eval("NRIC") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" Text='<%# Eval("NAME") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="P Card"><ItemTemplate><asp:Label ID="lblCardNo" runat="server" Text='<%# Eval("CARD_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Label ID="lblDate" runat="server" Text='<%# Eval("DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Time In"><ItemTemplate><asp:Label ID="lblTimeIn" runat="server" Text='<%# Eval("TIMEIN") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Time Out"><ItemTemplate><asp:Label ID="lblTimeOut" runat="server" Text='<%# Eval("TIMEOUT") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Remark"><ItemTemplate><asp:Label ID="lblRemark" runat="server" Text='<%# Eval("REMARK") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Status"><ItemTemplate><asp:Label ID="lblStatus" runat="server" Text='<%# Eval("STATUS") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Message"><ItemTemplate><asp:Label ID="lblMessage" runat="server" Text='<%# Eval("MESSAGE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Modified"><ItemTemplate><asp:Label ID="lblModifiedDate" runat="server" Text='<%# Eval("MODIFIED_DATE") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</ContentTemplate></asp:UpdatePanel></asp:Panel>
</asp:Content>
