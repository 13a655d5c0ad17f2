<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BasePlacement" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Placement Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <uc:DataFilter ID="ddlGrouping" runat="server" />
    <%-- cell 5 the leave scheme, cell 6 the benefit scheme (RowCreated hides the other module's) --%>
    <asp:GridView ID="gvPlacement" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowCommand="gvPlacement_RowCommand" OnRowDataBound="gvPlacement_RowDataBound"
        OnRowEditing="gvPlacement_RowEditing" OnRowCancelingEdit="gvPlacement_RowCancelingEdit" OnRowUpdating="gvPlacement_RowUpdating" OnRowDeleting="gvPlacement_RowDeleting" OnRowCreated="gvPlacement_RowCreated">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><asp:LinkButton ID="lbtnInsert" runat="server" Text="Add" CommandName="Insert" /></HeaderTemplate>
                <ItemTemplate><asp:HiddenField ID="hidUniqueId" runat="server" Value='<%# Eval("ID") %>' />
                    <asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="Delete" /></ItemTemplate>
                <EditItemTemplate><asp:HiddenField ID="hidUniqueId" runat="server" Value='<%# Eval("ID") %>' />
                    <asp:LinkButton ID="lbtnUpdate" runat="server" Text="Save" CommandName="Update" /> <asp:LinkButton ID="lbtnCancel" runat="server" Text="Cancel" CommandName="Cancel" /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Placement No"><ItemTemplate><%# Eval("PLACEMENT_NO") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtPlacementNo" runat="server" Text='<%# Eval("PLACEMENT_NO") %>' /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Start Date"><ItemTemplate><%# Eval("START_DATE", "{0:yyyy-MM-dd}") %></ItemTemplate>
                <EditItemTemplate><lw:UiDatePicker ID="uiStartDate" runat="server" CssClass="uiStartDate" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="End Date"><ItemTemplate><%# Eval("END_DATE", "{0:yyyy-MM-dd}") %></ItemTemplate>
                <EditItemTemplate><lw:UiDatePicker ID="uiEndDate" runat="server" CssClass="uiEndDate" /></EditItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Emp No" DataField="EMP_NO" ReadOnly="true" />
            <asp:TemplateField HeaderText="Leave Scheme"><ItemTemplate><%# Eval("LEAVE_SCHEME") %></ItemTemplate>
                <EditItemTemplate><asp:DropDownList ID="ddlLeave" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Benefit Scheme"><ItemTemplate><%# Eval("BENEFIT_SCHEME") %></ItemTemplate>
                <EditItemTemplate><asp:DropDownList ID="ddlBenefit" runat="server" /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
