<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseMenuSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Menu Setup</title></head>
<body>
<form id="form1" runat="server">
<div id="content" runat="server">
    <div id="divList" runat="server">
        <%-- cell 0 the check box, cell 2 the profile (the module's CFG_MENU profiles); "edit" in lower case: the code takes
             its argument as the profile, and the grid would take "Edit" as its own row-edit command with a row number --%>
        <asp:GridView ID="gvMenu" runat="server" AutoGenerateColumns="false" OnRowCommand="gvMenu_RowCommand" OnRowEditing="gvMenu_RowEditing">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="ckbId" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="edit" CommandArgument='<%# Eval("PROFILE") %>' Text="Edit" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Profile"><ItemTemplate><asp:Label ID="lblProfile" runat="server" Text='<%# Eval("PROFILE") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="Module" DataField="MODULE" />
            </Columns>
        </asp:GridView>
    </div>
    <div id="divButtons" runat="server">
        <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    </div>
    <div id="divEdit" runat="server" visible="false">
        Profile <asp:TextBox ID="txtProfile" runat="server" /> <input id="hidProfile" type="hidden" runat="server" />
        Role <asp:DropDownList ID="ddlRole" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRole_SelectedIndexChanged" />
        <%-- one grid per menu role: cell 0 check box and CFG_MENU id, 3 the tag, 4 the item name, 5 the order --%>
        <asp:Repeater ID="rptRoleMenu" runat="server" OnItemDataBound="rptRoleMenu_ItemDataBound">
            <ItemTemplate>
                <h4><asp:Label ID="lblRole" runat="server" Text='<%# Eval("Type") %>' /> <asp:Label ID="lblRoleId" runat="server" Text='<%# Eval("Role_Id") %>' Visible="false" /></h4>
                <asp:GridView ID="gvRoleMenuItem" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvRoleMenuItem_RowDataBound">
                    <Columns>
                        <asp:TemplateField><ItemTemplate><asp:CheckBox ID="ckbId" runat="server" /><asp:HiddenField ID="hidId" runat="server" /></ItemTemplate></asp:TemplateField>
                        <asp:BoundField HeaderText="Default Name" DataField="ItemName" />
                        <asp:BoundField HeaderText="Url" DataField="ItemUrl" />
                        <asp:TemplateField HeaderText="Tag"><ItemTemplate><asp:Label ID="lblTag" runat="server" Text='<%# Eval("Tag") %>' /></ItemTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:TextBox ID="txtItemName" runat="server" Text='<%# Eval("ItemName") %>' /></ItemTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="Order"><ItemTemplate><asp:TextBox ID="txtOrderNo" runat="server" Text='<%# Eval("OrderNo") %>' /></ItemTemplate></asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    </div>
</div>
</form>
</body>
</html>
