<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.CodeSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server">
Category <asp:DropDownList ID="ddlCodeCategory" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlCodeCategory_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddCat" runat="server" OnClick="btnAddCat_Click" Text="Add Category" />
<asp:Button ID="btnEditCat" runat="server" OnClick="btnEditCat_Click" Text="Edit Category" />
<asp:Button ID="btnDeleteCat" runat="server" OnClick="btnDeleteCat_Click" Text="Delete Category" />
<asp:GridView ID="gvCode" runat="server" AutoGenerateColumns="false" DataKeyNames="Id" OnRowDataBound="gvCode_RowDataBound" OnRowCancelingEdit="gvCode_RowCancelingEdit" OnRowCommand="gvCode_RowCommand" OnRowDeleting="gvCode_RowDeleting" OnRowEditing="gvCode_RowEditing" OnRowUpdating="gvCode_RowUpdating"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("sCode") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtCode" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" Text='<%# Eval("sDesc") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtDesc" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="lblCategory" runat="server" Text='<%# Eval("sCategory") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category Description"><ItemTemplate><asp:Label ID="lblCategoryDesc" runat="server" Text='<%# Eval("sCatDesc") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Map Claim"><ItemTemplate><asp:Label ID="lblMapClaim" runat="server" Text='<%# Eval("sMapClaim") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlMapClaim" runat="server" DataSource='<%# DtMapClaim %>' DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlMapClaim_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Map Sub Claim"><ItemTemplate><asp:Label ID="lblMapSubClaim" runat="server" Text='<%# Eval("sMapSubClaim") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlMapSubClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Map Child Code"><ItemTemplate><asp:Label ID="lblMapChildCode" runat="server" Text='<%# Eval("sMapChildCode") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlMapChildCode" runat="server" DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Default"><ItemTemplate><asp:Label ID="lblDefault" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneDefault" runat="server" Text='<%# Eval("dDefault") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
<div id="divSetup" runat="server" visible="false">
Category <asp:TextBox ID="txtCat" runat="server" />
Description <asp:TextBox ID="txtCatDesc" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btn_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" Text="Back" />
</div>
<div id="divConfirm" style="display:none"><asp:CheckBox ID="cbProcessExisting" runat="server" Visible="false" />
<asp:Label ID="lbl" runat="server" Text="The category exists: update its description?" />
<asp:Button ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
<input type="button" id="btnClose" value="Close" onclick="document.getElementById('divConfirm').style.display = 'none';" /></div>
</form>
</body>
</html>
