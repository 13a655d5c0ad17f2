<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SetupGLTemplate" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Template Setup" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvTemplate" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID,TABLENAME" OnRowEditing="gvTemplate_RowEditing" OnRowDataBound="gvTemplate_RowDataBound" OnRowUpdating="gvTemplate_RowUpdating" OnRowCancelingEdit="gvTemplate_RowCancelingEdit" OnRowDeleting="gvTemplate_RowDeleting"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Header Text"><ItemTemplate><asp:Label ID="lblHeaderText" runat="server" Text='<%# Eval("HEADER_TEXT") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtHeaderText" runat="server" Text='<%# Eval("HEADER_TEXT") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Table"><ItemTemplate><asp:Label ID="lblTable" runat="server" Text='<%# Eval("TABLENAME") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlTable" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTable_SelectedIndexChanged"><asp:ListItem Text="" Value="" /><asp:ListItem Text="Medical" Value="MEDICAL" /><asp:ListItem Text="Employee" Value="EMPLOYEE" /><asp:ListItem Text="Other" Value="OTHER" /></asp:DropDownList></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblField" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlField" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Ordering"><ItemTemplate><asp:Label ID="lblOrdering" runat="server" Text='<%# Eval("ORDERING") %>' /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneOrdering" runat="server" Text='<%# Eval("ORDERING") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Format"><ItemTemplate><asp:Label ID="lblFormat" runat="server" Text='<%# Eval("FORMAT") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtFormat" runat="server" Text='<%# Eval("FORMAT") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Char From"><ItemTemplate><asp:Label ID="lblCharFrom" runat="server" Text='<%# Eval("CHAR_FROM_INDEX") %>' /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneCharFrom" runat="server" Text='<%# Eval("CHAR_FROM_INDEX") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Char To"><ItemTemplate><asp:Label ID="lblCharTo" runat="server" Text='<%# Eval("CHAR_TO_INDEX") %>' /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneCharTo" runat="server" Text='<%# Eval("CHAR_TO_INDEX") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Show Description"><ItemTemplate><asp:Label ID="lblShowDesc" runat="server" Text='<%# Eval("SHOW_DESC") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</form>
</body>
</html>
