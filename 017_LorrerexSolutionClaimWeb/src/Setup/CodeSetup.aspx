<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.CodeSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Code Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="mainHeader" runat="server">
            <asp:Label ID="lblCategory" runat="server" Text="Category" />
            <asp:DropDownList ID="ddlCategory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" />
            <asp:Button ID="btnAddNew" runat="server" Text="New" OnClick="btnAddNew_Click" />
            <asp:Button ID="btnEditCategory" runat="server" Text="Edit" OnClick="btnEdit_Click" />
            <asp:Button ID="btnDeleteCategory" runat="server" Text="Delete" OnClick="btnDelete_Click" />
            <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        </div>
        <div id="subHeader" runat="server" visible="false">
            <asp:Label ID="lblCategoryCodeNew" runat="server" Text="Category Code" />
            <asp:TextBox ID="txtCategoryCodeNew" runat="server" />
            <asp:Label ID="lblCategoryDescNew" runat="server" Text="Description" />
            <asp:TextBox ID="txtCategoryDescNew" runat="server" />
            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
            <asp:Button ID="btnConfirm" runat="server" Text="Confirm" style="display:none" OnClick="btnConfirm_Click" />
        </div>
        <div id="mainContent" runat="server">
            <asp:GridView ID="gvCode" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
                OnRowCommand="gvCode_RowCommand" OnRowDataBound="gvCode_RowDataBound" OnRowEditing="gvCode_RowEditing"
                OnRowCancelingEdit="gvCode_RowCancelingEdit" OnRowUpdating="gvCode_RowUpdating" OnRowDeleting="gvCode_RowDeleting">
                <Columns>
                    <asp:TemplateField>
                        <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                        <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                        <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDesc" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="lblCategoryCode" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Category Description"><ItemTemplate><asp:Label ID="lblCategoryDesc" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimCode" runat="server" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Sub Claim"><ItemTemplate><asp:Label ID="lblSubClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlSubClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Child Code"><ItemTemplate><asp:Label ID="lblChildCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlChildCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Default Amount"><ItemTemplate><asp:Label ID="lblDefaultAmt" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtDefaultAmt" runat="server" /></EditItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
    </form>
</body>
</html>
