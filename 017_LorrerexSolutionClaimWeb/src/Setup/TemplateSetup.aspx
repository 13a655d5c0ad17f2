<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.TemplateSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Template Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="mainHeader" runat="server">
            <asp:Label ID="lblTemplateFile" runat="server" Text="Template File" />
            <asp:DropDownList ID="ddlTemplateFile" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTemplateFile_SelectedIndexChanged" />
            <asp:Button ID="btnAddNew" runat="server" Text="New" OnClick="btnAddNew_Click" />
            <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
            <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        </div>
        <div id="subHeader" runat="server" visible="false">
            <asp:Label ID="lblFileName1" runat="server" Text="File Name" />
            <asp:TextBox ID="txtFileName" runat="server" />
            <asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" />
            <asp:Label ID="lblFileName2" runat="server" Text="Copy" />
            <asp:DropDownList ID="ddlFileNameCopy" runat="server" />
            <asp:Label ID="lblTo" runat="server" Text="To" />
            <asp:TextBox ID="txtFileNameCopy" runat="server" />
            <asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
        </div>
        <div id="mainContent" runat="server">
        <asp:GridView ID="gvTemplate" runat="server" AutoGenerateColumns="false" DataKeyNames="Id" ShowHeaderWhenEmpty="true"
            OnRowCommand="gvTemplate_RowCommand" OnRowDataBound="gvTemplate_RowDataBound" OnRowEditing="gvTemplate_RowEditing"
            OnRowCancelingEdit="gvTemplate_RowCancelingEdit" OnRowUpdating="gvTemplate_RowUpdating" OnRowDeleting="gvTemplate_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                    <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                    <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Order"><ItemTemplate><asp:Label ID="lblOrder" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtOrder" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Header Text"><ItemTemplate><asp:Label ID="lblHeaderText" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtHeaderText" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Field Name"><ItemTemplate><asp:Label ID="lblFieldName" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlFieldName" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Field Type"><ItemTemplate><asp:Label ID="lblFieldType" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlFieldType" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Visible"><ItemTemplate><asp:Label ID="lblVisible" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkVisible" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Editable"><ItemTemplate><asp:Label ID="lblEditable" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkEditable" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Required"><ItemTemplate><asp:Label ID="lblRequired" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkRequired" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Sum Total"><ItemTemplate><asp:Label ID="lblSumTotal" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkSumTotal" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Width"><ItemTemplate><asp:Label ID="lblWidth" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtWidth" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Length"><ItemTemplate><asp:Label ID="lblLength" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtLength" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Alignment"><ItemTemplate><asp:Label ID="lblAlignment" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlAlignment" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="lblCategory" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCategory" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Format"><ItemTemplate><asp:Label ID="lblFormat" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFormat" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Default Value"><ItemTemplate><asp:Label ID="lblDefaultValue" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDefaultValue" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Example"><ItemTemplate><asp:Label ID="lblExample" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtExample" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        </div>
        <div id="mainFooter" runat="server"></div>
        <div id="subFooter" runat="server" visible="false"><asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" /></div>
    </form>
</body>
</html>
