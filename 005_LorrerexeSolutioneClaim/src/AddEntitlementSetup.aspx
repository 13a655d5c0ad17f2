<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.AddEntitlementSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Additional Entitlement Setup" EnableViewState="false" />
<div id="DivTop" runat="server">
<asp:Label ID="lblBenSch" runat="server" />
<asp:Label ID="lblClmCode" runat="server" />
<asp:GridView ID="gvEntitlement" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowDataBound="gvEntitlement_RowDataBound" OnRowDeleting="gvEntitlement_RowDeleting" OnRowEditing="gvEntitlement_RowEditing" OnRowUpdating="gvEntitlement_RowUpdating"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblEntitlement" runat="server" /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneEntitlement" runat="server" Text='<%# Eval("MAX_CLAIM") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Range From"><ItemTemplate><asp:Label ID="lblRangeFrom" runat="server" Text='<%# Eval("FROM") %>' /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneRangeFrom" runat="server" Text='<%# Eval("FROM") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Range To"><ItemTemplate><asp:Label ID="lblRangeTo" runat="server" Text='<%# Eval("TO") %>' /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneRangeTo" runat="server" Text='<%# Eval("TO") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" Text="Back" />
</div>
</form>
</body>
</html>
