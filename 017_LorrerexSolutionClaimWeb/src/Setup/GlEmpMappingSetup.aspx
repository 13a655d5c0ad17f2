<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.GlEmpMappingSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>GL Employee Mapping Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table><tr id="trCreate" runat="server"><td><asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" /></td></tr></table>
        <asp:Label ID="lblSortBy" runat="server" Text="Sort By" />
        <asp:DropDownList ID="ddlSortBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged"><asp:ListItem Value="EMP_NO" Text="Employee" /><asp:ListItem Value="VENDOR_CODE" Text="Vendor Code" /></asp:DropDownList>
        <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="EMP_NO" Text="Employee" /><asp:ListItem Value="VENDOR_CODE" Text="Vendor Code" /></asp:DropDownList>
        <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        <asp:GridView ID="gvEmpMapping" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
            OnRowCommand="gvEmpMapping_RowCommand" OnRowDataBound="gvEmpMapping_RowDataBound" OnRowEditing="gvEmpMapping_RowEditing"
            OnRowCancelingEdit="gvEmpMapping_RowCancelingEdit" OnRowUpdating="gvEmpMapping_RowUpdating" OnRowDeleting="gvEmpMapping_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                    <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                    <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Employee"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlEmpNo" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Vendor Code"><ItemTemplate><asp:Label ID="lblVendorCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtVendorCode" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:CustomPager ID="pager" runat="server" />
    </form>
</body>
</html>
