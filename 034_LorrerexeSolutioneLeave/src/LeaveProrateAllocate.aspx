<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveProrateAllocate" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form2" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="Label1" runat="server" Text="Year" />
<asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblLvSchm1" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:Label ID="Label2" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLvCode" runat="server" OnSelectedIndexChanged="ddlLvCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="clGridView" runat="server" OnRowDeleting="clGridView_RowDeleting" OnRowDataBound="clGridView_RowDataBound" AutoGenerateColumns="false"><Columns>
<asp:TemplateField HeaderText=""><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /><asp:Label ID="lblID" runat="server" Visible="false" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Prorate On"><ItemTemplate><asp:DropDownList ID="ddlProrateOn" runat="server"><asp:ListItem Value="0">Service</asp:ListItem><asp:ListItem Value="2">Termination</asp:ListItem></asp:DropDownList><asp:HiddenField ID="hfProrateOn" runat="server" Value='<%# Eval("PRORATE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Months of Service"><ItemTemplate><asp:TextBox ID="txtService" runat="server" Text='<%# Eval("NO_OF_MONTHS") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:TextBox ID="txtEntitlement" runat="server" Text='<%# Eval("ENTITLEMENT") %>' /><asp:DropDownList ID="ddlUnit" runat="server"><asp:ListItem Value="0">Days</asp:ListItem><asp:ListItem Value="1">Per working day</asp:ListItem></asp:DropDownList><asp:HiddenField ID="hfUnit" runat="server" Value='<%# Eval("UNIT") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Whose Nationality"><ItemTemplate><asp:DropDownList ID="ddlWhose" runat="server"><asp:ListItem Value="0"></asp:ListItem><asp:ListItem Value="1">Employee</asp:ListItem><asp:ListItem Value="2">Child</asp:ListItem></asp:DropDownList><asp:HiddenField ID="hfWhose" runat="server" Value='<%# Eval("WHOSE_NAT") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Nationality"><ItemTemplate><asp:DropDownList ID="ddlNationality" runat="server" /><asp:HiddenField ID="hfNationality" runat="server" Value='<%# Eval("NATIONALITY") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Special"><ItemTemplate><asp:DropDownList ID="ddlSpecial" runat="server"><asp:ListItem Value="0"></asp:ListItem><asp:ListItem Value="1">Formula</asp:ListItem></asp:DropDownList><asp:HiddenField ID="hfFormula" runat="server" Value='<%# Eval("FORMULA") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Condition 1"><ItemTemplate><asp:TextBox ID="txtCondition1" runat="server" Text='<%# Eval("CONDITION1") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Condition 2"><ItemTemplate><asp:TextBox ID="txtCondition2" runat="server" Text='<%# Eval("CONDITION2") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Condition 3"><ItemTemplate><asp:TextBox ID="txtCondition3" runat="server" Text='<%# Eval("CONDITION3") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
<asp:DropDownList ID="ddlNat" runat="server" Style="display:none" />
</form>
</body>
</html>
