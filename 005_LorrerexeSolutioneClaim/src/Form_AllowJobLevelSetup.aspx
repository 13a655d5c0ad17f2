<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.AllowJobLevelSetup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Allow Job Level Setup" />
<div id="divTop" runat="server"></div>
<asp:GridView ID="gvAllowance" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvAllowance_RowDataBound" OnRowDeleting="gvAllowance_RowDeleting" OnRowUpdating="gvAllowance_RowUpdating" OnRowCommand="gvAllowance_RowCommand" OnRowCancelingEdit="gvAllowance_RowCancelingEdit" OnRowEditing="gvAllowance_RowEditing"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Job Level"><ItemTemplate><asp:Label ID="lblJobLevel" runat="server" Text='<%# Eval("JOB_LEVEL") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtJobLevel" runat="server" Text='<%# Eval("JOB_LEVEL") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sub Claim"><ItemTemplate><asp:Label ID="lblSubClaim" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlSubClaim" runat="server" DataSource='<%# dtSubClaim %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimType" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlClaimType" runat="server" DataSource='<%# dtClaimType %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Country"><ItemTemplate><asp:Label ID="lblCountry" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlCountry" runat="server" DataSource='<%# dtCounty %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Amount"><ItemTemplate><asp:Label ID="lblAmount" runat="server" Text='<%# Eval("AMOUNT") %>' /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneAmount" runat="server" Text='<%# Eval("AMOUNT") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</form>
</body>
</html>
