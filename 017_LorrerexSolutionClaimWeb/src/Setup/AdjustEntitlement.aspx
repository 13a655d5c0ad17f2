<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseAdjustEntitlement" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Adjust Entitlement</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc:DataFilter ID="dfMapping" runat="server" />
        <asp:Label ID="lblClaimCode" runat="server" Text="Claim" />
        <c1:UiMultiSelect ID="ddlClaimCode" runat="server" OnSelectChanged="ddlClaimCode_SelectedIndexChanged" />
        <asp:Label ID="lblYear" runat="server" Text="Year" />
        <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
        <asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" />
        <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        <%-- Each row also holds, hidden, the header's list and label names: mono's FindControl on a row that lacks a name
             finds the page's control of that name, which the row binding would then overwrite. --%>
        <asp:GridView ID="gvEntitlement" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
            OnRowCommand="gvEntitlement_RowCommand" OnRowDataBound="gvEntitlement_RowDataBound" OnRowEditing="gvEntitlement_RowEditing"
            OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowUpdating="gvEntitlement_RowUpdating" OnRowDeleting="gvEntitlement_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                    <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                    <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Year"><ItemTemplate><asp:Label ID="lblYear" runat="server" /><asp:DropDownList ID="ddlYear" runat="server" Visible="false" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlYear" runat="server" /><asp:Label ID="lblYear" runat="server" Visible="false" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Employee"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlEmpNo" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /><asp:DropDownList ID="ddlClaimCode" runat="server" Visible="false" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimCode" runat="server" /><asp:Label ID="lblClaimCode" runat="server" Visible="false" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblEntitlement" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtEntitlement" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
