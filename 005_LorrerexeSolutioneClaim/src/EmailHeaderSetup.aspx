<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailHeaderSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server">
Header <asp:DropDownList ID="ddlHeaderName" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlHeaderName_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddHeader" runat="server" OnClick="btnAddHeader_Click" Text="Add Header" />
<asp:Button ID="btnEditHeader" runat="server" OnClick="btnEditHeader_Click" Text="Edit Header" />
<asp:Button ID="btnDeleteHeader" runat="server" OnClick="btnDeleteHeader_Click" Text="Delete Header" />
<asp:GridView ID="gvEmailHeader" runat="server" AutoGenerateColumns="false" DataKeyNames="iHeaderColID" OnRowEditing="gvEmailHeader_RowEditing" OnRowDataBound="gvEmailHeader_RowDataBound" OnRowCancelingEdit="gvEmailHeader_RowCancelingEdit" OnRowUpdating="gvEmailHeader_RowUpdating" OnRowDeleting="gvEmailHeader_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Table"><ItemTemplate><asp:Label ID="lblTable" runat="server" Text='<%# Eval("sTable") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlTable" runat="server" AutoPostBack="true"><asp:ListItem Text="Medical" Value="MEDICAL" /><asp:ListItem Text="Employee" Value="EMPLOYEE" /></asp:DropDownList></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblField" runat="server" Text='<%# Eval("sHeaderColField") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlField" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" Text='<%# Eval("sHeaderColDesc") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtDesc" runat="server" Text='<%# Eval("sHeaderColDesc") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
<div id="divSetup" runat="server" visible="false">
Header Name <asp:TextBox ID="txtHeaderName" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btn_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" Text="Back" />
</div>
</form>
</body>
</html>
