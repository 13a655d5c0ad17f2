<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DefineTemplate.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.DefineTemplate" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:GridView ID="gvClaimTemplate" runat="server" OnRowEditing="gvClaimTemplate_RowEditing" OnRowDataBound="gvClaimTemplate_RowDataBound" OnRowCancelingEdit="gvClaimTemplate_RowCancelingEdit" OnRowUpdating="gvClaimTemplate_RowUpdating" OnRowDeleting="gvClaimTemplate_RowDeleting" AutoGenerateColumns="false" DataKeyNames="ID,CODE"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Code"><ItemTemplate><%# Eval("CODE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtClaimCode" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Template"><ItemTemplate><%# Eval("TEMPLATE_FILE") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlTemplateFile" runat="server" DataSource='<%# DtTemplateFile %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><%# Eval("TEMPLATE_DESC") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtTemplateHeader" runat="server" Text='<%# Eval("TEMPLATE_DESC") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Allowance Code"><ItemTemplate><%# Eval("MAPFIELD") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAllowanceCode" runat="server" Text='<%# Eval("MAPFIELD") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Transport Claim"><ItemTemplate><asp:Label ID="lblIsTransportClaim" runat="server" Text='<%# Eval("IS_TRANSPORT_CLAIM") %>' /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkIsTransportClaim" runat="server" Checked='<%# Convert.ToString(Eval("IS_TRANSPORT_CLAIM")) == "1" || Convert.ToString(Eval("IS_TRANSPORT_CLAIM")) == "True" %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Include Pending"><ItemTemplate><asp:Label ID="lblPendingAmt" runat="server" Text='<%# Eval("INCLUDE_PENDING") %>' /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkPendingAmt" runat="server" Checked='<%# Convert.ToString(Eval("INCLUDE_PENDING")) == "1" || Convert.ToString(Eval("INCLUDE_PENDING")) == "True" %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Proceed Exceeded"><ItemTemplate><asp:Label ID="lblCappingException" runat="server" Text='<%# Eval("PROCEED_EXCEEDED") %>' /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkCappingException" runat="server" Checked='<%# Convert.ToString(Eval("PROCEED_EXCEEDED")) == "1" || Convert.ToString(Eval("PROCEED_EXCEEDED")) == "True" %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Dependency"><ItemTemplate><asp:Label ID="lblDependency" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlDependency" runat="server" DataTextField="Value" DataValueField="Key" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Company"><EditItemTemplate><select id="ddlCompanyCode" runat="server"></select></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
</form>
</body>
</html>
