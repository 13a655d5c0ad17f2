<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CarryForwardEntitlementSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.CarryForwardEntitlementSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
Year <asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnProcess" runat="server" Text="Process" OnClick="btnProcess_Click" />
<asp:Button ID="btnRecalculate" runat="server" Text="Recalculate" OnClick="btnRecalculate_Click" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvEntitlement" runat="server" OnRowDataBound="gvEntitlement_RowDataBound" OnRowEditing="gvEntitlement_RowEditing" OnRowUpdating="gvEntitlement_RowUpdating" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" AutoGenerateColumns="false"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblPoints" runat="server" /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wnePoints" runat="server" Text='<%# Eval("ENTITLEMENT") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
</form>
</body>
</html>
