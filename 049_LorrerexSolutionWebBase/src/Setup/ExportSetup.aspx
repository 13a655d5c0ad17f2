<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseExportSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Export Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblMapName" runat="server" Text="Mapping Name" />
    <asp:DropDownList ID="ddlMapName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMapName_SelectedIndexChanged" />
    <asp:GridView ID="gvMapping" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
        OnRowCommand="gvMapping_RowCommand" OnRowDataBound="gvMapping_RowDataBound" OnRowEditing="gvMapping_RowEditing"
        OnRowCancelingEdit="gvMapping_RowCancelingEdit" OnRowUpdating="gvMapping_RowUpdating" OnRowDeleting="gvMapping_RowDeleting">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" CommandName="Add" Text="Add" /></HeaderTemplate>
                <ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
                <EditItemTemplate><asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Code">
                <ItemTemplate><%# Eval("CODE") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Description">
                <ItemTemplate><%# Eval("DESCRIPTION") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Field">
                <ItemTemplate><%# Eval("FIELD") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtField" runat="server" Text='<%# Eval("FIELD") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Filter">
                <ItemTemplate><%# Eval("FILTER") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtFilter" runat="server" Text='<%# Eval("FILTER") %>' /></EditItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
