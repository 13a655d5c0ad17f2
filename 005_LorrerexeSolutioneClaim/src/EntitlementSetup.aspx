<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EntitlementSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="DivTop" runat="server">
Benefit Scheme <asp:DropDownList ID="ddlBenefitScheme" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlBenefitScheme_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" Text="Add" />
<asp:Button ID="btnEdit" runat="server" OnClick="btnEdit_Click" Text="Edit" />
<asp:Button ID="btnDelete" runat="server" OnClick="btnDelete_Click" Text="Delete" />
<asp:GridView ID="gvEntitlement" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,TRNNO" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowDataBound="gvEntitlement_RowDataBound" OnRowDeleting="gvEntitlement_RowDeleting" OnRowEditing="gvEntitlement_RowEditing" OnRowUpdating="gvEntitlement_RowUpdating"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim Code"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" Text='<%# Eval("CLAIM_CODE") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimCode" runat="server" DataSource='<%# DtClaimCode %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblEntitlement" runat="server" /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneEntitlement" runat="server" Text='<%# Eval("MAX_CLAIM") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Year From"><ItemTemplate><asp:Label ID="lblYearFrom" runat="server" Text='<%# Eval("FROM") %>' /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneYearFrom" runat="server" Text='<%# Eval("FROM") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Year To"><ItemTemplate><asp:Label ID="lblYearTo" runat="server" Text='<%# Eval("TO") %>' /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneYearTo" runat="server" Text='<%# Eval("TO") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Range Type"><ItemTemplate><asp:Label ID="lblRangeType" runat="server" Text='<%# ((System.Data.DataRowView)Container.DataItem).Row.Table.Columns.Contains("RANGE_TYPE") ? Eval("RANGE_TYPE") : "" %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlRangeType" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:HyperLinkField HeaderText="Range Entitlement" Text="Entitlement" DataNavigateUrlFields="TRNNO" DataNavigateUrlFormatString="AddEntitlementSetup.aspx?qryTrnNo={0}" />
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
<div id="divSetup" runat="server" visible="false">
Benefit Scheme <asp:TextBox ID="txtBenefitScheme" runat="server" />
Description <asp:TextBox ID="txtDesc" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btnCommand_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" Text="Back" />
</div>
</form>
</body>
</html>
