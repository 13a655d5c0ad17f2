<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseOnlineViewPayrollLogin" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payroll Logins</title></head>
<body>
<form id="form1" runat="server">
    Started on <asp:Label ID="lblAppStartOn" runat="server" /> Memory <asp:Label ID="lblMemory" runat="server" />
    <%-- cell 1 the employee id, as RowCommand reads it --%>
    <asp:GridView ID="gvPayrollLogin" runat="server" OnRowCommand="gvPayrollLogin_RowCommand" OnRowUpdating="gvPayrollLogin_RowUpdating">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:ImageButton ID="ibtnUpdate" runat="server" AlternateText="Update" CommandName="Update" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
