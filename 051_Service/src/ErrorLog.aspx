<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Service.ErrorLog" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Import Error Log</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblCompany" runat="server" Text="Company" />
    <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
    <asp:DataList ID="dlistErrLog" runat="server" OnItemCommand="dlistErrLog_Command">
        <ItemTemplate><asp:LinkButton ID="lbtnFile" runat="server" CommandName="Download" CommandArgument='<%# Eval("FOLDER_NAME") %>' Text='<%# Eval("FILENAME") %>' /></ItemTemplate>
    </asp:DataList>
</form>
</body>
</html>
