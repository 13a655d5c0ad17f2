<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AddClaimSetting.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.AddClaimSetting" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:Label ID="lblCode" runat="server" />
<asp:DropDownList ID="ddlBenefitScheme" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlBenefitScheme_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="gvSetting" runat="server" OnRowDataBound="gvSetting_RowDataBound" OnRowDeleting="gvSetting_RowDeleting" AutoGenerateColumns="false" DataKeyNames="ID,SETTINGKEY,SETTINGVALUE"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Key"><ItemTemplate><asp:Label ID="lblKey" runat="server" Text='<%# Eval("SETTINGKEY") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDescription" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Value" />
</Columns></asp:GridView>
<asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</form>
</body>
</html>
