<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Application.BaseSmartSearch" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Smart Search</title>
    <script type="text/javascript">
        // A row clicked (BaseSmartSearch gives each row SetCode(grid, the claim line's box, row index)): its code goes into
        // the box of the page that opened this one in its dialog (Claim Input's ShowSmartSearch), and the dialog closes.
        function SetCode(gridId, controlId, rowIndex) {
            var row = document.getElementById(gridId).rows[parseInt(rowIndex, 10) + 1];
            var code = row.querySelector('span[id*="lblCode"]');
            window.parent.document.getElementById(controlId).value = code ? (code.textContent || '').trim() : '';
            window.parent.$CloseAllDialog();
        }
    </script>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:Label ID="lblSortBy" runat="server" Text="Sort By" />
        <asp:RadioButtonList ID="rbtnSortBy" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rbtnSortBy_OnSelectedIndexChanged">
            <asp:ListItem Value="CODE" Selected="True">Code</asp:ListItem><asp:ListItem Value="[DESC]">Description</asp:ListItem>
        </asp:RadioButtonList>
        <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="CODE">Code</asp:ListItem><asp:ListItem Value="[DESC]">Description</asp:ListItem></asp:DropDownList>
        <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_OnClick" />
        <asp:GridView ID="gvQuery" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnRowDataBound="gvQuery_RowDataBound" OnRowCommand="gvQuery_RowCommand"
            OnRowEditing="gvQuery_RowEditing" OnRowCancelingEdit="gvQuery_RowCancelingEdit" OnRowUpdating="gvQuery_RowUpdating" OnRowDeleting="gvQuery_RowDeleting">
            <Columns>
                <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblCount" runat="server" />
        <uc:CustomPager ID="pager" runat="server" OnPageChanged="pager_PageChanged" />
    </form>
</body>
</html>
