<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailTemplateSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlTemplateName" runat="server" OnSelectedIndexChanged="ddlTemplateName_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddTemplate" runat="server" OnClick="btnAddTemplate_Click" />
<asp:Button ID="btnEditTemplate" runat="server" OnClick="btnEditTemplate_Click" />
<asp:Button ID="btnDeleteTemplate" runat="server" OnClick="btnDeleteTemplate_Click" />
<asp:GridView ID="gvTemplate" runat="server" OnRowEditing="gvTemplate_RowEditing" OnRowDataBound="gvTemplate_RowDataBound" OnRowCancelingEdit="gvTemplate_RowCancelingEdit" OnRowUpdating="gvTemplate_RowUpdating" OnRowDeleting="gvTemplate_RowDeleting" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<div id="divSetup" runat="server"></div>
<asp:TextBox ID="txtTemplateName" runat="server" />
<table><tr id="trContent" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtEmailContent" runat="server" />
<asp:DropDownList ID="ddlClaimCode" runat="server" />
<asp:DropDownList ID="ddlHeader" runat="server" />
<asp:DropDownList ID="ddlStyle" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btn_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
</form>
</body>
</html>
