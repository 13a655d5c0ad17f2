<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BonusEntitlementSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.Modules.EVRATO.BonusEntitlementSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Bonus Entitlement" EnableViewState="false" />
<div id="DivTop" runat="server"></div>
<asp:GridView ID="gvEntitlement" runat="server" OnRowDataBound="gvEntitlement_RowDataBound" OnRowUpdating="gvEntitlement_RowUpdating" OnRowDeleting="gvEntitlement_RowDeleting" OnRowEditing="gvEntitlement_RowEditing" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Service Length"><ItemTemplate><asp:Label ID="lblServiceLength" runat="server" Text='<%# Eval("SERVICE_LENGTH") %>' /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneServiceLength" runat="server" Text='<%# Eval("SERVICE_LENGTH") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Bonus"><ItemTemplate><asp:Label ID="lblBonus" runat="server" Text='<%# Eval("BONUS") %>' /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneBonus" runat="server" Text='<%# Eval("BONUS") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" Text="Add Row" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
