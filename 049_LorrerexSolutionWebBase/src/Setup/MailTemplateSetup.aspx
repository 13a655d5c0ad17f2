<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseMailTemplateSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mail Template Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblFileName" runat="server" Text="Template" /> <asp:DropDownList ID="ddlFile" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFile_SelectedIndexChanged" /><br />
    <asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="15" Columns="100" /><br />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
