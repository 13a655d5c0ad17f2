<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailCcGroupSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server">
CC Group <asp:DropDownList ID="ddlGroupName" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlGroupName_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddGroup" runat="server" OnClick="btnAddGroup_Click" Text="Add Group" />
<asp:Button ID="btnEditGroup" runat="server" OnClick="btnEditGroup_Click" Text="Edit Group" />
<asp:Button ID="btnDeleteGroup" runat="server" OnClick="btnDeleteGroup_Click" Text="Delete Group" />
<asp:GridView ID="gvEmailCC" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowEditing="gvEmailCC_RowEditing" OnRowDataBound="gvEmailCC_RowDataBound" OnRowCancelingEdit="gvEmailCC_RowCancelingEdit" OnRowUpdating="gvEmailCC_RowUpdating" OnRowDeleting="gvEmailCC_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Employee"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlEmpNo" runat="server" DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="E-mail Address"><ItemTemplate><asp:Label ID="lblEmailAddr" runat="server" Text='<%# Eval("CcEmailAddr") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtEmailAddr" runat="server" Text='<%# Eval("CcEmailAddr") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
<div id="divSetup" runat="server" visible="false">
Group Name <asp:TextBox ID="txtGroupName" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btn_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" Text="Back" />
</div>
</form>
</body>
</html>
