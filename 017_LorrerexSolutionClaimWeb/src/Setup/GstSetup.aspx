<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseGstSetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>GST Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="mainContent" runat="server">
            <asp:GridView ID="gvGst" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
                OnRowCommand="gvGst_RowCommand" OnRowDataBound="gvGst_RowDataBound" OnRowEditing="gvGst_RowEditing"
                OnRowCancelingEdit="gvGst_RowCancelingEdit" OnRowUpdating="gvGst_RowUpdating" OnRowDeleting="gvGst_RowDeleting">
                <Columns>
                    <asp:TemplateField>
                        <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                        <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                        <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" /></ItemTemplate><EditItemTemplate><lw:UiDatePicker ID="dpFrom" runat="server" CssClass="dpFrom" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblTo" runat="server" /></ItemTemplate><EditItemTemplate><lw:UiDatePicker ID="dpTo" runat="server" CssClass="dpTo" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="GST"><ItemTemplate><asp:Label ID="lblValue" runat="server" /></ItemTemplate><EditItemTemplate><lw:CustomTextBox ID="txtValue" runat="server" /></EditItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
    </form>
</body>
</html>
