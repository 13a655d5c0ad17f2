<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseVocabularySetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Vocabulary Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblLanguage" runat="server" Text="Language" /> <asp:DropDownList ID="ddlLanguage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLanguage_SelectedIndexChanged" />
    <asp:Label ID="lblModule" runat="server" Text="Module" /> <asp:DropDownList ID="ddlModule" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" />
    <asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowCommand="gv_RowCommand" OnRowDataBound="gv_RowDataBound"
        OnRowEditing="gv_RowEditing" OnRowCancelingEdit="gv_RowCancelingEdit" OnRowUpdating="gv_RowUpdating" OnRowDeleting="gv_RowDeleting">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" Text="Add" CommandName="Add" /></HeaderTemplate>
                <ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="Edit" /> <asp:ImageButton ID="ibtnDelete" runat="server" AlternateText="Delete" CommandName="Delete" /></ItemTemplate>
                <EditItemTemplate><asp:LinkButton ID="lbtnUpdate" runat="server" Text="Save" CommandName="Update" /> <asp:LinkButton ID="lbtnCancel" runat="server" Text="Cancel" CommandName="Cancel" /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Key"><ItemTemplate><%# Eval("Key") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtKey" runat="server" Text='<%# Eval("Key") %>' /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Value"><ItemTemplate><%# Eval("Value") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtValue" runat="server" Text='<%# Eval("Value") %>' /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
