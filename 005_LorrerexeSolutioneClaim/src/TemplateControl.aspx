<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TemplateControl" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlTemplateFile" runat="server" OnSelectedIndexChanged="ddlTemplateFile_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddTemplateFile" runat="server" OnClick="btnAddTemplateFile_Click" />
<asp:Button ID="btnDelTemplateFile" runat="server" OnClick="btnDelTemplateFile_Click" />
<asp:GridView ID="gvTemplate" runat="server" OnRowCancelingEdit="gvTemplate_RowCancelingEdit" OnRowCommand="gvTemplate_RowCommand" OnRowDataBound="gvTemplate_RowDataBound" OnRowDeleting="gvTemplate_RowDeleting" OnRowEditing="gvTemplate_RowEditing" OnRowUpdating="gvTemplate_RowUpdating" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<div id="divSetup" runat="server"></div>
<asp:TextBox ID="txtTemplateName" runat="server" />
<asp:Button ID="btnCommand" runat="server" OnClick="btn_Click" />
<asp:DropDownList ID="ddlCopyTemplate" runat="server" />
<asp:TextBox ID="txtCopyFileName" runat="server" />
<asp:Button ID="btnCopy" runat="server" OnClick="btnCopy_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
</form>
</body>
</html>
