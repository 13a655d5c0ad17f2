<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseApprovalProfileSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approval Profile</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblCode" runat="server" Text="Profile Code" /> <asp:TextBox ID="txtCode" runat="server" /><br />
    <asp:Label ID="lblDesc" runat="server" Text="Description" /> <asp:TextBox ID="txtDesc" runat="server" /><br />
    <asp:Label ID="lblErrMsg" runat="server" Visible="false" ForeColor="Red" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <input type="hidden" id="hidId" runat="server" />
</form>
</body>
</html>
