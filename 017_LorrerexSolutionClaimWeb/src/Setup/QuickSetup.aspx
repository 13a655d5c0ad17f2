<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseQuickSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Quick Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <%-- DataKeyNames: the install key, then the template file (RowCommand reads Values[0] and [1]); column 6 the entitlement link --%>
    <asp:GridView ID="gvSetup" runat="server" AutoGenerateColumns="false" DataKeyNames="Key,Template" OnRowCommand="gvSetup_RowCommand" OnRowDataBound="gvSetup_RowDataBound"
        OnRowEditing="gvSetup_RowEditing" OnRowCancelingEdit="gvSetup_RowCancelingEdit" OnRowUpdating="gvSetup_RowUpdating" OnRowDeleting="gvSetup_RowDeleting">
        <Columns>
            <asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Claim Code"><ItemTemplate><asp:TextBox ID="txtClaimCode" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="With GST"><ItemTemplate><asp:CheckBox ID="chkWithGst" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="With Sub Claim"><ItemTemplate><asp:CheckBox ID="chkWithSubClaim" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:Button ID="btnAction" runat="server" Text="Install" CommandName="Install" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:ImageButton ID="btnGoTo" runat="server" ImageUrl="~/Images/next1.gif" AlternateText="Entitlement" ToolTip="Entitlement" CommandName="GOTO" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
