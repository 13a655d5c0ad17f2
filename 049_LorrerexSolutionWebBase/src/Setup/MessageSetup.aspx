<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseMessageSetup" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>HR Message</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table>
        <tr id="trGrouping" runat="server"><td><uc:DataFilter ID="ddlGrouping" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblSubject" runat="server" Text="Subject" /> <asp:TextBox ID="txtSubject" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblMessage" runat="server" Text="Message" /> <asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <asp:Button ID="btnSend" runat="server" Text="Send" OnClick="btnSend_Click" />
    <asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gv_RowDataBound" OnRowDeleting="gv_RowDeleting">
        <Columns>
            <asp:CommandField ShowDeleteButton="true" />
            <asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Label ID="lblDate" runat="server" /> <asp:Label ID="lblTime" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Message"><ItemTemplate><asp:Label ID="lblBody" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
