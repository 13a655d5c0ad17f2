<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseMailCcGroupSetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mail Cc Group Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div id="mainHeader" runat="server">
        <asp:Label ID="lblGroupName" runat="server" Text="Cc Group Name" />
        <asp:DropDownList ID="ddlGroupName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGroupName_SelectedIndexChanged" />
        <asp:Button ID="btnAddNew" runat="server" Text="New" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
        <lw:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
    </div>
    <div id="subHeader" runat="server" visible="false">
        <asp:Label ID="lblNewGroupName" runat="server" Text="Cc Group Name" /> <asp:TextBox ID="txtNewGroupName" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
    </div>
    <div id="mainContent" runat="server">
        <asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" />
        <asp:GridView ID="gvMail" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true" OnRowCommand="gvMail_RowCommand" OnRowDataBound="gvMail_RowDataBound"
            OnRowEditing="gvMail_RowEditing" OnRowCancelingEdit="gvMail_RowCancelingEdit" OnRowUpdating="gvMail_RowUpdating" OnRowDeleting="gvMail_RowDeleting">
            <Columns>
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
                <asp:TemplateField HeaderText="Employee"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate>
                    <EditItemTemplate><asp:DropDownList ID="ddlEmpNo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmpNo_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Cc"><ItemTemplate><asp:Label ID="lblMail" runat="server" /></ItemTemplate>
                    <EditItemTemplate><asp:TextBox ID="txtMail" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </div>
</form>
</body>
</html>
