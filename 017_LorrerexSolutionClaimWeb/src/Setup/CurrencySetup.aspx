<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseCurrencySetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Currency Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div id="mainHeader" runat="server">
        <asp:Label ID="lblCurrencyCode" runat="server" Text="Currency" />
        <asp:DropDownList ID="ddlCurrencyCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCurrencyCode_SelectedIndexChanged" />
        <asp:Button ID="btnAddNew" runat="server" Text="New" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    </div>
    <div id="subHeader" runat="server" visible="false">
        <asp:Label ID="lblNewCurrencyCode" runat="server" Text="Currency Code" AssociatedControlID="txtNewCurrencyCode" /> <asp:TextBox ID="txtNewCurrencyCode" runat="server" />
        <asp:Label ID="lblNewCurrencyDesc" runat="server" Text="Description" AssociatedControlID="txtNewCurrencyDesc" /> <asp:TextBox ID="txtNewCurrencyDesc" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
    </div>
    <div id="mainContent" runat="server">
        <asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" />
        <asp:GridView ID="gvCurrency" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true" OnRowCommand="gvCurrency_RowCommand" OnRowDataBound="gvCurrency_RowDataBound"
            OnRowEditing="gvCurrency_RowEditing" OnRowCancelingEdit="gvCurrency_RowCancelingEdit" OnRowUpdating="gvCurrency_RowUpdating" OnRowDeleting="gvCurrency_RowDeleting">
            <Columns>
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
                <asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" /></ItemTemplate><EditItemTemplate><lw:UiDatePicker ID="dpFrom" runat="server" CssClass="dpFrom" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblTo" runat="server" /></ItemTemplate><EditItemTemplate><lw:UiDatePicker ID="dpTo" runat="server" CssClass="dpTo" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Exchange Rate"><ItemTemplate><asp:Label ID="lblExgRate" runat="server" /></ItemTemplate><EditItemTemplate><lw:CustomTextBox ID="txtExgRate" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </div>
</form>
</body>
</html>
