<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.RoleSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
Module <asp:DropDownList ID="ddlModule" runat="server" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" AutoPostBack="true">
<asp:ListItem Value="eLeave" /><asp:ListItem Value="eClaim" />
</asp:DropDownList>
Role <asp:DropDownList ID="ddlType" runat="server" OnSelectedIndexChanged="ddlType_SelectedIndexChanged" AutoPostBack="true">
<asp:ListItem Value="dm" Text="Administrator" /><asp:ListItem Value="entry" Text="Entry Officer" />
</asp:DropDownList>
<lx:CustomGridView ID="clGridView" runat="server" OnRowDataBound="clGridView_RowDataBound" OnRowCommand="clGridView_RowCommand" OnRowEditing="clGridView_RowEditing" OnRowUpdating="clGridView_RowUpdating" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowDeleting="clGridView_RowDeleting" AutoGenerateColumns="false">
<Columns>
<asp:CommandField ShowEditButton="true" />
<asp:CommandField ShowDeleteButton="true" />
<asp:TemplateField HeaderText="Emp No">
<ItemTemplate><%# Eval("EMP_NO") %></ItemTemplate>
<EditItemTemplate><asp:TextBox ID="txtEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" ReadOnly="true" />
<asp:TemplateField HeaderText="Query">
<ItemTemplate><asp:Label ID="lblQuery" runat="server" Text='<%# Eval("MEMO") %>' /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblQuery" runat="server" Text='<%# Eval("MEMO") %>' Visible="false" /><asp:DropDownList ID="ddlQuery" runat="server" /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Setting"><ItemTemplate><asp:Label ID="lblParam" runat="server" Text='<%# Eval("PARAM") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</lx:CustomGridView>
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
</form>
</body>
</html>
