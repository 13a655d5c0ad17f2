<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TemplateControl" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server">
Template File <asp:DropDownList ID="ddlTemplateFile" runat="server" OnSelectedIndexChanged="ddlTemplateFile_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddTemplateFile" runat="server" OnClick="btnAddTemplateFile_Click" Text="Add Template" />
<asp:Button ID="btnDelTemplateFile" runat="server" OnClick="btnDelTemplateFile_Click" Text="Delete Template" />
<asp:GridView ID="gvTemplate" runat="server" AutoGenerateColumns="false" DataKeyNames="Id" OnRowCancelingEdit="gvTemplate_RowCancelingEdit" OnRowCommand="gvTemplate_RowCommand" OnRowDataBound="gvTemplate_RowDataBound" OnRowDeleting="gvTemplate_RowDeleting" OnRowEditing="gvTemplate_RowEditing" OnRowUpdating="gvTemplate_RowUpdating"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="No."><ItemTemplate><asp:Label ID="lblColNum" runat="server" Text='<%# Eval("ColNum") %>' /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneColNum" runat="server" Text='<%# Eval("ColNum") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Header Text"><ItemTemplate><asp:Label ID="lblHeaderText" runat="server" Text='<%# Eval("HeaderText") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtHeaderText" runat="server" Text='<%# Eval("HeaderText") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblFieldName" runat="server" Text='<%# Eval("UseField") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlFieldName" runat="server" DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Visible"><ItemTemplate><asp:Label ID="lblVisible" runat="server" Text='<%# Eval("ViewFolder") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkVisible" runat="server" Checked='<%# Convert.ToString(Eval("ViewFolder")).Trim().ToLower() == "true" %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Editable"><ItemTemplate><asp:Label ID="lblEditable" runat="server" Text='<%# Eval("EditForm") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkEditable" runat="server" Checked='<%# Convert.ToString(Eval("EditForm")).Trim().ToLower() == "true" %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Default Value"><ItemTemplate><asp:Label ID="lblDefaultValue" runat="server" Text='<%# Eval("DefaultValue") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtDefaultValue" runat="server" Text='<%# Eval("DefaultValue") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Field Type"><ItemTemplate><asp:Label ID="lblFieldType" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlFieldType" runat="server" DataSource='<%# DtFieldType %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Required"><ItemTemplate><asp:Label ID="lblRequired" runat="server" Text='<%# Eval("Required") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkRequired" runat="server" Checked='<%# Convert.ToString(Eval("Required")).Trim().ToLower() == "true" %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="lblCategory" runat="server" Text='<%# Eval("SelectCat") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtCategory" runat="server" Text='<%# Eval("SelectCat") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Width"><ItemTemplate><asp:Label ID="lblWidth" runat="server" Text='<%# Eval("Width") %>' /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneWidth" runat="server" Text='<%# Eval("Width") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Length"><ItemTemplate><asp:Label ID="lblLength" runat="server" Text='<%# Eval("Length") %>' /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneLength" runat="server" Text='<%# Eval("Length") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Alignment"><ItemTemplate><asp:Label ID="lblAlignment" runat="server" Text='<%# Eval("Align") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlAlignment" runat="server" DataSource='<%# DtAlignment %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Expression"><ItemTemplate><asp:Label ID="lblExpression" runat="server" Text='<%# Eval("Expression") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtExpression" runat="server" Text='<%# Eval("Expression") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sum Total"><ItemTemplate><asp:Label ID="lblSumTotal" runat="server" Text='<%# Eval("SumTotal") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkSumTotal" runat="server" Checked='<%# Convert.ToString(Eval("SumTotal")).Trim().ToLower() == "true" %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Example"><ItemTemplate><asp:Label ID="lblExample" runat="server" Text='<%# Eval("Example") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtExample" runat="server" Text='<%# Eval("Example") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
<div id="divSetup" runat="server" visible="false">
Template Name <asp:TextBox ID="txtTemplateName" runat="server" />
<asp:Button ID="btnCommand" runat="server" OnClick="btn_Click" />
Copy Template <asp:DropDownList ID="ddlCopyTemplate" runat="server" />
New File Name <asp:TextBox ID="txtCopyFileName" runat="server" />
<asp:Button ID="btnCopy" runat="server" OnClick="btnCopy_Click" Text="Copy" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" Text="Back" />
</div>
</form>
</body>
</html>
