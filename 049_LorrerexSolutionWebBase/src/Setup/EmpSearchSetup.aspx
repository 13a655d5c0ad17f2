<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseEmpSearchSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Employee Search Setup</title>
<script type="text/javascript">function ShowHideModeTxt(ddl, chkId) { var c = document.getElementById(chkId); if (c) c.style.display = ddl.value == '4' ? '' : 'none'; }</script></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hidModule" runat="server" />
    <div id="dvMain" runat="server">
        <%-- the page and mode lists the rows' labels are looked up in --%>
        <asp:DropDownList ID="ddlMainPages" runat="server" Visible="false" /><asp:DropDownList ID="ddlMainModes" runat="server" Visible="false" />
        <asp:GridView ID="clGridView" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowDataBound="clGridView_RowDataBound"
            OnRowCommand="clGridView_RowCommand" OnRowEditing="clGridView_RowEditing" OnRowDeleting="clGridView_RowDeleting" OnRowUpdating="clGridView_RowUpdating">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" Text="Add" CommandName="Add" /></HeaderTemplate>
                    <ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' />
                        <asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="Edit" /> <asp:ImageButton ID="ibtnDelete" runat="server" AlternateText="Delete" CommandName="Delete" /></ItemTemplate>
                    <EditItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' />
                        <asp:LinkButton ID="lbtnUpdate" runat="server" Text="Save" CommandName="Update" /> <asp:LinkButton ID="lbtnCancel" runat="server" Text="Cancel" CommandName="Cancel" />
                        <asp:ImageButton ID="ibtnDelete" runat="server" AlternateText="Delete" CommandName="Delete" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Page"><ItemTemplate><asp:Label ID="lblPage" runat="server" Text='<%# Eval("CATEGORY") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:HiddenField ID="hidPage" runat="server" Value='<%# Eval("CATEGORY") %>' /><asp:DropDownList ID="ddlPage" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Mode"><ItemTemplate><asp:Label ID="lblMode" runat="server" Text='<%# Eval("VALUE1") %>' /><asp:HiddenField ID="hidMode" runat="server" Value='<%# Eval("VALUE1") %>' />
                        <asp:Label ID="lblOnTextBox" runat="server" Text='<%# Eval("VALUE2") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:HiddenField ID="hidMode" runat="server" Value='<%# Eval("VALUE1") %>' /><asp:DropDownList ID="ddlMode" runat="server" />
                        <asp:HiddenField ID="hidOnTextBox" runat="server" Value='<%# Eval("VALUE2") %>' /><asp:CheckBox ID="chkOnTextBox" runat="server" Text="Show Textbox" style="display:none" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </div>
</form>
</body>
</html>
