<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailTemplateSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server">
Template <asp:DropDownList ID="ddlTemplateName" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlTemplateName_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddTemplate" runat="server" OnClick="btnAddTemplate_Click" Text="Add Template" />
<asp:Button ID="btnEditTemplate" runat="server" OnClick="btnEditTemplate_Click" Text="Edit Template" />
<asp:Button ID="btnDeleteTemplate" runat="server" OnClick="btnDeleteTemplate_Click" Text="Delete Template" />
<asp:GridView ID="gvTemplate" runat="server" AutoGenerateColumns="false" DataKeyNames="iDisplayColId,sDisplayColName" OnRowEditing="gvTemplate_RowEditing" OnRowDataBound="gvTemplate_RowDataBound" OnRowCancelingEdit="gvTemplate_RowCancelingEdit" OnRowUpdating="gvTemplate_RowUpdating" OnRowDeleting="gvTemplate_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Column Text"><ItemTemplate><asp:Label ID="lblColText" runat="server" Text='<%# Eval("sDisplayColText") %>' /></ItemTemplate><EditItemTemplate> <asp:Label ID="lblEditColText" runat="server" Text='<%# Eval("sDisplayColText") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Display Order"><ItemTemplate><asp:Label ID="lblOrder" runat="server" Text='<%# Eval("iDisplayColOrder") %>' /></ItemTemplate><EditItemTemplate> <lx:WebNumericEdit ID="wneOrder" runat="server" Text='<%# Eval("iDisplayColOrder") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Visibility"><ItemTemplate><asp:Label ID="lblDisplay" runat="server" Text='<%# Eval("bDisplay") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkDisplay" runat="server" Checked='<%# Eval("bDisplay") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" Visible="false" />
</div>
<div id="divSetup" runat="server" visible="false">
Template Name <asp:TextBox ID="txtTemplateName" runat="server" />
<table><tr id="trContent" runat="server"><td>Content</td></tr></table>
<asp:TextBox ID="txtEmailContent" runat="server" TextMode="MultiLine" />
Claim <asp:DropDownList ID="ddlClaimCode" runat="server" DataTextField="NAME" DataValueField="ID" />
Header <asp:DropDownList ID="ddlHeader" runat="server" DataTextField="NAME" DataValueField="ID" />
Style <asp:DropDownList ID="ddlStyle" runat="server" DataTextField="NAME" DataValueField="ID" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btn_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" Text="Back" />
</div>
</form>
</body>
</html>
