<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.GlTemplateSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>GL Template Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblSortBy" runat="server" Text="Sort By" />
        <asp:DropDownList ID="ddlSortBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged"><asp:ListItem Value="SORT_NO" Text="Order" /><asp:ListItem Value="HEADER" Text="Header" /></asp:DropDownList>
        Search <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="HEADER" Text="Header" /><asp:ListItem Value="FIELD" Text="Field" /></asp:DropDownList>
        <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:GridView ID="gvTemplate" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
            OnRowCommand="gvTemplate_RowCommand" OnRowDataBound="gvTemplate_RowDataBound" OnRowEditing="gvTemplate_RowEditing"
            OnRowCancelingEdit="gvTemplate_RowCancelingEdit" OnRowUpdating="gvTemplate_RowUpdating" OnRowDeleting="gvTemplate_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                    <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                    <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Header"><ItemTemplate><asp:Label ID="lblHeaderText" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtHeaderText" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Table"><ItemTemplate><asp:Label ID="lblTable" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlTable" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTable_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblField" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlField" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Order"><ItemTemplate><asp:Label ID="lblOrder" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtOrder" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Format"><ItemTemplate><asp:Label ID="lblFormat" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFormat" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Index From"><ItemTemplate><asp:Label ID="lblIndexFrom" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtIndexFrom" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Index To"><ItemTemplate><asp:Label ID="lblIndexTo" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtIndexTo" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:CustomPager ID="pager" runat="server" />
    </form>
</body>
</html>
