<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseUnlockPassword" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Unlock Password</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:GridView ID="gvPassword" runat="server" AutoGenerateColumns="false" OnRowCommand="gvPassword_OnRowCommand">
        <Columns>
            <asp:BoundField HeaderText="User Id" DataField="ID" />
            <asp:BoundField HeaderText="Name" DataField="EMP_NAME" />
            <asp:BoundField HeaderText="Locked At" DataField="LOCK_DATETIME" />
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnUnlock" runat="server" Text="Unlock" CommandName="Unlock" CommandArgument='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
