<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.GlCostCentreSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>GL Cost Centre Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblSortBy" runat="server" Text="Sort By" />
        <asp:DropDownList ID="ddlSortBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged"><asp:ListItem Value="CODE" Text="Cost Centre" /><asp:ListItem Value="MAPCODE" Text="GL Code" /></asp:DropDownList>
        Search <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="CODE" Text="Cost Centre" /><asp:ListItem Value="MAPCODE" Text="GL Code" /></asp:DropDownList>
        <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        <asp:GridView ID="gvCstCode" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,CODE" ShowHeaderWhenEmpty="true"
            OnRowCommand="gvCstCode_RowCommand" OnRowDataBound="gvCstCode_RowDataBound" OnRowEditing="gvCstCode_RowEditing"
            OnRowCancelingEdit="gvCstCode_RowCancelingEdit" OnRowUpdating="gvCstCode_RowUpdating" OnRowDeleting="gvCstCode_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                    <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Cost Centre"><ItemTemplate><asp:Label ID="lblCstCode" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="GL Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:CustomPager ID="pager" runat="server" />
    </form>
</body>
</html>
