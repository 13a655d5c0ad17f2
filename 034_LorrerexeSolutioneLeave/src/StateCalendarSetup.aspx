<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.StateCalendarSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblStateCode" runat="server" Text="State" />
<asp:DropDownList ID="ddlStateCode" runat="server" OnSelectedIndexChanged="ddlStateCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="clGridView" runat="server" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowCommand="clGridView_RowCommand" OnRowDataBound="clGridView_RowDataBound" OnRowDeleting="clGridView_RowDeleting" OnRowEditing="clGridView_RowEditing" OnRowUpdating="clGridView_RowUpdating" AutoGenerateColumns="false"><Columns>
<asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
<asp:TemplateField HeaderText="State"><ItemTemplate><asp:Label ID="lblStateCode" runat="server" Text='<%# Eval("STATE_CODE") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStateCode1" runat="server" /><asp:Label ID="lblHidStateCode" runat="server" Visible="false" Text='<%# Eval("STATE_CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Label ID="lblDate" runat="server" Text='<%# Eval("DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate><EditItemTemplate><lx:WebDateChooser ID="wdcDate" runat="server" Value='<%# Eval("DATE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Work Day"><ItemTemplate><asp:Label ID="lblWorkCode" runat="server" Text='<%# Eval("WORKCODE") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlWorkCode" runat="server"><asp:ListItem Value="F">Full day</asp:ListItem><asp:ListItem Value="H">Half day</asp:ListItem><asp:ListItem Value="O">Off day</asp:ListItem></asp:DropDownList><asp:Label ID="lblHidWorkCode" runat="server" Visible="false" Text='<%# Eval("WORKCODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="ID"><ItemTemplate><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Label ID="lblErrorMsg" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
</form>
</body>
</html>
