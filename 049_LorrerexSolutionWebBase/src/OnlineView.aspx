<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseOnlineView" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Online Users</title></head>
<body>
<form id="form1" runat="server">
    Started on <asp:Label ID="lblAppStartOn" runat="server" /> Memory <asp:Label ID="lblMemory" runat="server" />
    <%-- cell 1 the user id, cell 4 the session id (SystemId), as RowCommand reads them --%>
    <asp:GridView ID="gvOnlineUser" runat="server" AutoGenerateColumns="false" OnRowCommand="gvOnlineUser_RowCommand" OnRowDeleting="gvOnlineUser_RowDeleting">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:ImageButton ID="ibtnDelete" runat="server" AlternateText="Remove" CommandName="Delete" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Login Id" DataField="LoginId" />
            <asp:BoundField HeaderText="Emp No" DataField="EmpNo" />
            <asp:BoundField HeaderText="Name" DataField="EmpName" />
            <asp:BoundField HeaderText="Session" DataField="SystemId" />
            <asp:BoundField HeaderText="Method" DataField="LoginMethod" />
            <asp:BoundField HeaderText="Login Time" DataField="LoginTime" />
            <asp:BoundField HeaderText="Last Active" DataField="LastActiveTime" />
            <asp:BoundField HeaderText="Page" DataField="LastActivePage" />
            <asp:BoundField HeaderText="IP" DataField="IPAddress" />
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
