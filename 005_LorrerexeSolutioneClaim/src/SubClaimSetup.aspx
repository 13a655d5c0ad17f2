<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SubClaimSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Sub Claim Setup" EnableViewState="false" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvSubClaim" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,CODE" OnRowCancelingEdit="gvSubClaim_RowCancelingEdit" OnRowDataBound="gvSubClaim_RowDataBound" OnRowDeleting="gvSubClaim_RowDeleting" OnRowEditing="gvSubClaim_RowEditing" OnRowUpdating="gvSubClaim_RowUpdating"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Benefit Scheme"><ItemTemplate><asp:Label ID="lblBenefitScheme" runat="server" Text='<%# Eval("BENEFIT_SCHEME") %>' /></ItemTemplate><EditItemTemplate><select id="ddlBenefitScheme" runat="server" DataSource='<%# new string[] { "All" } %>'></select></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblMapClaim" runat="server" Text='<%# Eval("MAPCLAIM") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlMapClaim" runat="server" DataSource='<%# DtMapClaim %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDesc" runat="server" Text='<%# Eval("DESC") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Allowance Code"><ItemTemplate><asp:Label ID="lblAllowanceCode" runat="server" Text='<%# Eval("MAPFIELD") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAllowanceCode" runat="server" Text='<%# Eval("MAPFIELD") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Limit"><ItemTemplate><asp:Label ID="lblLimit" runat="server" /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneLimit" runat="server" Text='<%# Eval("MAXBF") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Formula"><ItemTemplate><asp:Label ID="lblFormula" runat="server" Text='<%# Eval("FORMULA") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFormula" runat="server" Text='<%# Eval("FORMULA") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Method"><ItemTemplate><asp:Label ID="lblMethod" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlMethod" runat="server" DataSource='<%# DtMethod %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Block Year"><ItemTemplate><asp:Label ID="lblBlockYear" runat="server" /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneBlockYear" runat="server" Text='<%# Eval("DAY") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Default"><ItemTemplate><asp:Label ID="lblDefault" runat="server" /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneDefault" runat="server" Text='<%# Eval("PERCENTS") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</form>
</body>
</html>
