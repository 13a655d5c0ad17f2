<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseTimeout" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Session Timeout</title></head>
<body>
<form id="form1" runat="server">
    Your session has timed out. Please sign in again.
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_OnClick" />
</form>
</body>
</html>
