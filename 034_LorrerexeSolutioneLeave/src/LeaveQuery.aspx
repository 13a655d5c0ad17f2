<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveQuery" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblQuery" runat="server" Text="Query" />
<asp:DropDownList ID="ddlQuery" runat="server"><asp:ListItem>Cut Off Day</asp:ListItem></asp:DropDownList>
<table><tr id="trCutOffDay" runat="server"><td></td></tr></table>
<asp:Label ID="Label1" runat="server" Text="New Query Name" />
<asp:TextBox ID="txtDesc" runat="server" />
<asp:Button ID="btnCutOffAdd" runat="server" Text="Cut Off Add" OnClick="btnCutOffAdd_Click" />
<asp:Label ID="Label2" runat="server" Text="Query Name" />
<asp:DropDownList ID="ddlCutOff" runat="server" OnSelectedIndexChanged="ddlCutOff_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnCutOffDel" runat="server" Text="Cut Off Del" OnClick="btnCutOffDel_Click" />
<asp:GridView ID="clGridView" runat="server" AutoGenerateColumns="false" OnRowDataBound="clGridView_RowDataBound" OnRowDeleting="clGridView_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:HiddenField ID="hfId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Method"><ItemTemplate><asp:DropDownList ID="ddlMethod" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="1">Days left in the month (with the day)</asp:ListItem><asp:ListItem Value="2">Day of the month</asp:ListItem></asp:DropDownList><asp:HiddenField ID="txtMethod" runat="server" Value='<%# Eval("METHOD") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Field"><ItemTemplate><asp:DropDownList ID="ddlField" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="1">Hired Date</asp:ListItem><asp:ListItem Value="2">Termination Date</asp:ListItem><asp:ListItem Value="3">Change Company Date</asp:ListItem></asp:DropDownList><asp:HiddenField ID="txtField" runat="server" Value='<%# Eval("FIELD") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Operator"><ItemTemplate><asp:DropDownList ID="ddlOP" runat="server"><asp:ListItem Value="" /><asp:ListItem Text="=" /><asp:ListItem Text=">" /><asp:ListItem Text=">=" /><asp:ListItem Text="<" /><asp:ListItem Text="<=" /></asp:DropDownList><asp:HiddenField ID="txtOP" runat="server" Value='<%# Eval("OP") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Value"><ItemTemplate><asp:TextBox ID="txtValue" runat="server" Text='<%# Eval("VALUE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="% Entitlement"><ItemTemplate><asp:DropDownList ID="ddlEnt" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="0">0%</asp:ListItem><asp:ListItem Value="0.5">50%</asp:ListItem><asp:ListItem Value="1">100%</asp:ListItem></asp:DropDownList><asp:HiddenField ID="txtEnt" runat="server" Value='<%# Eval("ENT") %>' /></ItemTemplate></asp:TemplateField>
<asp:CommandField ShowDeleteButton="true" />
</Columns></asp:GridView>
<asp:Label ID="Label3" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
