<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseMailHeaderSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Mail Header Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="mainHeader" runat="server">
            <asp:Label ID="lblHeader" runat="server" Text="Header Name" />
            <asp:DropDownList ID="ddlHeader" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlHeader_SelectedIndexChanged" />
            <asp:Button ID="btnAddNew" runat="server" Text="New" OnClick="btnAddNew_Click" />
            <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
            <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
            <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        </div>
        <div id="subHeader" runat="server" visible="false">
            <asp:Label ID="lblHeaderName" runat="server" Text="Header Name" />
            <asp:TextBox ID="txtHeaderName" runat="server" />
            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
        </div>
        <div id="mainContent" runat="server">
            <asp:GridView ID="gvMail" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
                OnRowCommand="gvMail_RowCommand" OnRowDataBound="gvMail_RowDataBound" OnRowEditing="gvMail_RowEditing"
                OnRowCancelingEdit="gvMail_RowCancelingEdit" OnRowUpdating="gvMail_RowUpdating" OnRowDeleting="gvMail_RowDeleting">
                <Columns>
                    <asp:TemplateField>
                        <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                        <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                        <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Table"><ItemTemplate><asp:Label ID="lblTable" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlTable" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTable_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblField" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlField" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDesc" runat="server" /></EditItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
    </form>
</body>
</html>
