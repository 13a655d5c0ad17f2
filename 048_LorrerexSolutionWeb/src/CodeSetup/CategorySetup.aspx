<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.CodeSetup.CategorySetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Category Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblCode" runat="server" Text="Code" /> <asp:TextBox ID="txtCode" runat="server" /><br />
    <asp:Label ID="lblDescription" runat="server" Text="Description" /> <asp:TextBox ID="txtDescription" runat="server" /><br />
    <asp:Label ID="lblErrMsg" runat="server" Visible="false" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <input type="hidden" id="hidId" runat="server" />
</form>
</body>
</html>
