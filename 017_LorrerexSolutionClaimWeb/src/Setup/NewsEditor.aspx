<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseNewsEditor" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>News Editor</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Label ID="lblNews" runat="server" Text="News" AssociatedControlID="txtNews" /><br />
    <asp:TextBox ID="txtNews" runat="server" TextMode="MultiLine" Rows="10" Columns="80" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
