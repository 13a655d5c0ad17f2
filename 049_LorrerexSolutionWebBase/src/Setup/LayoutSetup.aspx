<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseLayoutSetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Layout Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
    <table>
        <tr id="trModule" runat="server"><td><asp:Label ID="lblModule" runat="server" Text="Module" /></td><td><asp:DropDownList ID="ddlModule" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" /></td></tr>
    </table>
    <asp:Label ID="lblType" runat="server" Text="Type" /> <asp:DropDownList ID="ddlType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlType_SelectedIndexChanged" />
    <asp:Label ID="lblRole" runat="server" Text="Role" /> <asp:DropDownList ID="ddlRole" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRole_SelectedIndexChanged" />
    <asp:Label ID="lblEmpValue" runat="server" Text="Employee Value" /> <asp:DropDownList ID="ddlEmpValue" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmpValue_SelectedIndexChanged" />
    <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
    <asp:GridView ID="gvLayout" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowCommand="gvLayout_RowCommand" OnRowDataBound="gvLayout_RowDataBound"
        OnRowEditing="gvLayout_RowEditing" OnRowCancelingEdit="gvLayout_RowCancelingEdit" OnRowUpdating="gvLayout_RowUpdating" OnRowDeleting="gvLayout_RowDeleting">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" Text="Add" CommandName="Add" /></HeaderTemplate>
                <ItemTemplate><input type="hidden" id="hidUniqueId" runat="server" value='<%# Eval("ID") %>' />
                    <asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="Edit" /> <asp:ImageButton ID="ibtnDelete" runat="server" AlternateText="Delete" CommandName="Delete" />
                    <asp:ImageButton ID="ibtnUp" runat="server" AlternateText="Up" Visible="false" /><asp:ImageButton ID="ibtnDown" runat="server" AlternateText="Down" Visible="false" /></ItemTemplate>
                <EditItemTemplate><input type="hidden" id="hidUniqueId" runat="server" value='<%# Eval("ID") %>' />
                    <asp:LinkButton ID="lbtnUpdate" runat="server" Text="Save" CommandName="Update" /> <asp:LinkButton ID="lbtnCancel" runat="server" Text="Cancel" CommandName="Cancel" /></EditItemTemplate>
            </asp:TemplateField>
                <asp:TemplateField HeaderText="Table"><ItemTemplate><%# Eval("TABLE_NAME") %></ItemTemplate><EditItemTemplate><asp:HiddenField ID="hidTableName" runat="server" Value='<%# Eval("TABLE_NAME") %>' /><asp:DropDownList ID="ddlTableName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTableName_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Field"><ItemTemplate><%# Eval("FIELD_NAME") %></ItemTemplate><EditItemTemplate><asp:HiddenField ID="hidFieldName" runat="server" Value='<%# Eval("FIELD_NAME") %>' /><asp:TextBox ID="txtFieldName" runat="server" Text='<%# Eval("FIELD_NAME") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Display Name"><ItemTemplate><%# Eval("DISPLAY_NAME") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDisplayName" runat="server" Text='<%# Eval("DISPLAY_NAME") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Width"><ItemTemplate><%# Eval("WIDTH") %></ItemTemplate><EditItemTemplate><lw:CustomTextBox ID="txtWidth" runat="server" Text='<%# Eval("WIDTH") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Category"><ItemTemplate><%# Eval("CATEGORY") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCategory" runat="server" Text='<%# Eval("CATEGORY") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Identifier"><ItemTemplate><%# Eval("IDENTIFIER") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtIdentifier" runat="server" Text='<%# Eval("IDENTIFIER") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Editable"><ItemTemplate><%# Eval("EDITABLE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtEditable" runat="server" Text='<%# Eval("EDITABLE") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Mandatory"><ItemTemplate><%# Eval("MANDATORY") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtMandatory" runat="server" Text='<%# Eval("MANDATORY") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Visible"><ItemTemplate><asp:Label ID="lblVisible" runat="server" Text='<%# Eval("VISIBLE") %>' /></ItemTemplate><EditItemTemplate><asp:HiddenField ID="hidVisible" runat="server" Value='<%# Eval("VISIBLE") %>' /><asp:CheckBox ID="chkVisible" runat="server" /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
