<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseLogAuditDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Audit Details</title></head>
<body>
<form id="form1" runat="server">
    <asp:GridView ID="gvAuditDTL" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundField HeaderText="Field" DataField="NAME" />
            <asp:BoundField HeaderText="Old Value" DataField="OLD_VALUE" />
            <asp:BoundField HeaderText="New Value" DataField="NEW_VALUE" />
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
