<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseMailSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mail Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:GridView ID="gvMail" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowCommand="gvMail_RowCommand" OnRowDataBound="gvMail_RowDataBound"
        OnRowEditing="gvMail_RowEditing" OnRowCancelingEdit="gvMail_RowCancelingEdit" OnRowUpdating="gvMail_RowUpdating" OnRowDeleting="gvMail_RowDeleting">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><asp:LinkButton ID="lbtnInsert" runat="server" Text="Add" CommandName="Insert" /></HeaderTemplate>
                <ItemTemplate><asp:HiddenField ID="hidUniqueId" runat="server" Value='<%# Eval("ID") %>' />
                    <asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="Delete" /></ItemTemplate>
                <EditItemTemplate><asp:HiddenField ID="hidUniqueId" runat="server" Value='<%# Eval("ID") %>' />
                    <asp:LinkButton ID="lbtnUpdate" runat="server" Text="Save" CommandName="Update" /> <asp:LinkButton ID="lbtnCancel" runat="server" Text="Cancel" CommandName="Cancel" /></EditItemTemplate>
            </asp:TemplateField>
                <asp:TemplateField HeaderText="Flow"><ItemTemplate><%# Eval("FLOW") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFlow" runat="server" Text='<%# Eval("FLOW") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Value"><ItemTemplate><%# Eval("VALUE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtValue" runat="server" Text='<%# Eval("VALUE") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Value 2"><ItemTemplate><%# Eval("VALUE2") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtValue2" runat="server" Text='<%# Eval("VALUE2") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="From"><ItemTemplate><%# Eval("FROM") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFrom" runat="server" Text='<%# Eval("FROM") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="To"><ItemTemplate><%# Eval("TO") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtTo" runat="server" Text='<%# Eval("TO") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Cc"><ItemTemplate><%# Eval("CC") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCc" runat="server" Text='<%# Eval("CC") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Subject"><ItemTemplate><%# Eval("SUBJECT") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtSubject" runat="server" Text='<%# Eval("SUBJECT") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Template"><ItemTemplate><%# Eval("TEMPLATE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtTemplate" runat="server" Text='<%# Eval("TEMPLATE") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Active"><ItemTemplate><asp:HiddenField ID="hidActive" runat="server" Value='<%# Eval("ACTIVE") %>' /><asp:CheckBox ID="chkActive" runat="server" Enabled="false" /></ItemTemplate>
                <EditItemTemplate><asp:HiddenField ID="hidActive" runat="server" Value='<%# Eval("ACTIVE") %>' /><asp:CheckBox ID="chkActive" runat="server" /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
