<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/CasualLabour/Scanner/ScannerMaster.master" Title="Setting" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseSetting" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="Panel1" runat="server"><asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<table>
<tr><td>Company</td><td><asp:TextBox ID="txtCompany" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Access</td><td><asp:TextBox ID="txtAccess" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Station</td><td><asp:DropDownList ID="ddlStation" runat="server" /></td></tr>
<tr><td>Card Action</td><td><asp:DropDownList ID="ddlCardAction" runat="server" /></td></tr>
<tr><td>Code</td><td><asp:TextBox ID="txtCode" runat="server" /> <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" /> <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" /></td></tr>
</table>
<asp:GridView ID="gvSetting" runat="server" AutoGenerateColumns="false" DataKeyNames="ID">
<Columns>
<asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Value"><ItemTemplate><asp:TextBox ID="txtValue1" runat="server" Text='<%# Eval("VALUE1") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><asp:TextBox ID="txtValue2" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Label ID="lblMessage" runat="server" />
</ContentTemplate></asp:UpdatePanel></asp:Panel>
</asp:Content>
