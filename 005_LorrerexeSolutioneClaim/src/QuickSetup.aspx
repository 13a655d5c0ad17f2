<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="QuickSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.QuickSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server">
<asp:GridView ID="gvQuickSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="KEY,TEMPLATE" OnRowDataBound="gvQuickSetup_RowDataBound" OnRowUpdating="gvQuickSetup_RowUpdating" OnRowCommand="gvQuickSetup_RowCommand"><Columns>
<asp:BoundField HeaderText="Standard Claim" DataField="DESCRIPTION" />
<asp:TemplateField HeaderText="Claim Code"><ItemTemplate><asp:TextBox ID="txtClaimCode" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Flow Group"><ItemTemplate><asp:DropDownList ID="ddlFlowGroup" runat="server" DataSource='<%# dtFlowGroup %>' DataTextField="sFlowGroupDesc" DataValueField="sFlowGroup" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="With GST"><ItemTemplate><asp:CheckBox ID="chkWithGST" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="With Sub Claim"><ItemTemplate><asp:CheckBox ID="chkWithSubClaim" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:ButtonField ButtonType="Button" CommandName="Install" Text="Install" />
</Columns></asp:GridView>
</div>
</form>
</body>
</html>
