<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BudgetCheckSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.Modules.DDW.BudgetCheckSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Budget Check" EnableViewState="false" />
<div id="divTop" runat="server"></div>
<asp:GridView ID="gvCompanyCurrency" runat="server" OnRowEditing="gvCompanyCurrency_RowEditing" OnRowDataBound="gvCompanyCurrency_RowDataBound" OnRowCancelingEdit="gvCompanyCurrency_RowCancelingEdit" OnRowUpdating="gvCompanyCurrency_RowUpdating" OnRowDeleting="gvCompanyCurrency_RowDeleting" AutoGenerateColumns="false" DataKeyNames="Id"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Company"><ItemTemplate><asp:Label ID="lblCompanyCode" runat="server" Text='<%# Eval("CompanyCode") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlCompanyCode" runat="server" DataSource='<%# DtCompanyCode %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Country"><ItemTemplate><asp:Label ID="lblCountryCode" runat="server" Text='<%# Eval("CountryCode") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlCountryCode" runat="server" DataSource='<%# DtCountryCode %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" Text="Add Row" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
