<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailMappingSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server">
<asp:GridView ID="gvEmailMapping" runat="server" AutoGenerateColumns="false" DataKeyNames="iEmailMappingID" OnRowEditing="gvEmailMapping_RowEditing" OnRowDataBound="gvEmailMapping_RowDataBound" OnRowCancelingEdit="gvEmailMapping_RowCancelingEdit" OnRowUpdating="gvEmailMapping_RowUpdating" OnRowDeleting="gvEmailMapping_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim Code"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" Text='<%# Eval("sClaimCode") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlClaimCode" runat="server" DataSource='<%# DtMed %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="E-mail Template"><ItemTemplate><asp:Label ID="lblTemplateFID" runat="server" Text='<%# Eval("iEmailTemplateFID") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlTemplate" runat="server" DataSource='<%# DtTemplate %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
</form>
</body>
</html>
