<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmpYearlyEnt" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
Year <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_SelectedIndexChanged" />
Employee <asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="NAME" DataValueField="ID" AutoPostBack="true" OnSelectedIndexChanged="ddl_SelectedIndexChanged" />
<asp:Button ID="btnExport" runat="server" OnClick="btnExport_Click" Text="Export" />
<div id="divAnchor" runat="server"></div>
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvEmpEnt" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCancelingEdit="gvEmpEnt_RowCancelingEdit" OnRowDataBound="gvEmpEnt_RowDataBound" OnRowEditing="gvEmpEnt_RowEditing" OnRowUpdating="gvEmpEnt_RowUpdating"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:BoundField HeaderText="Emp No" DataField="EMP_NO" ReadOnly="true" />
<asp:BoundField HeaderText="Name" DataField="EMP_NAME" ReadOnly="true" />
<asp:TemplateField HeaderText="Year"><ItemTemplate><asp:Label ID="lblYear" runat="server" Text='<%# Eval("YEAR") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtYear" runat="server" Text='<%# Eval("YEAR") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim Code"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" Text='<%# Eval("CLAIM_CODE") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimCode" runat="server" Enabled="false" /><asp:DropDownList ID="ddlSubClaim" runat="server" Enabled="false" /></EditItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Sub Claim" DataField="SUBCLAIM" ReadOnly="true" />
<asp:TemplateField HeaderText="B/F"><ItemTemplate><asp:Label ID="lblBF" runat="server" Text='<%# Eval("BF") %>' /></ItemTemplate><EditItemTemplate><lx:WebCurrencyEdit ID="wneBF" runat="server" Text='<%# Eval("BF") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Current"><ItemTemplate><asp:Label ID="lblCurrent" runat="server" Text='<%# Eval("CURRENT") %>' /></ItemTemplate><EditItemTemplate><lx:WebCurrencyEdit ID="wneCurrent" runat="server" Text='<%# Eval("CURRENT") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Total Entitlement"><ItemTemplate><asp:Label ID="lblTotalEnt" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Taken"><ItemTemplate><asp:Label ID="lblTaken" runat="server" Text='<%# Eval("CONSUMED") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Balance"><ItemTemplate><asp:Label ID="lblBalance" runat="server" Text='<%# Eval("CONSUMED") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
