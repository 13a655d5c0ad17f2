<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Modules.RENNEFEN.GlMappingSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Mapping" />
<div id="DivTop" runat="server"></div>
<asp:GridView ID="gvMapping" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvMapping_RowDataBound" OnRowUpdating="gvMapping_RowUpdating" OnRowEditing="gvMapping_RowEditing" OnRowCancelingEdit="gvMapping_RowCancelingEdit" OnRowDeleting="gvMapping_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Map Code"><ItemTemplate><asp:Label ID="lblMapCode" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlMapCode" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="GL Account From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" Text='<%# Eval("N1CLAIM") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtFrom" runat="server" Text='<%# Eval("N1CLAIM") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="GL Account To"><ItemTemplate><asp:Label ID="lblTo" runat="server" Text='<%# Eval("N2CLAIM") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtTo" runat="server" Text='<%# Eval("N2CLAIM") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblField" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlField" runat="server" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</form>
</body>
</html>
