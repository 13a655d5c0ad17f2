<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseEditLog" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Edit Log</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<%-- The audit trail's updates (LOG_RECORD, module TimeSheet) of the time sheet day ?id=, each with its changed fields. --%>
<asp:GridView ID="gvRecord" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvRecord_RowDataBound">
<Columns>
<asp:BoundField DataField="DATE" HeaderText="Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundField DataField="TIME" HeaderText="Time" />
<asp:BoundField DataField="USER_ID" HeaderText="User ID" />
<asp:BoundField DataField="ROLE" HeaderText="Role" />
<asp:TemplateField HeaderText="Changes"><ItemTemplate>
<asp:GridView ID="gvRecordItem" runat="server" AutoGenerateColumns="false">
<Columns><asp:BoundField DataField="NAME" HeaderText="Field" /><asp:BoundField DataField="OLD_VALUE" HeaderText="Old Value" /><asp:BoundField DataField="NEW_VALUE" HeaderText="New Value" /></Columns>
</asp:GridView>
</ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
