<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseDutyUpload" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Duty Upload</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server" enctype="multipart/form-data">
<%-- Sheet1: a column EMP_NO, one column per day whose second row holds the date, then one row per employee with the day's shift; columns named EXCLUDE_* are skipped. --%>
Excel File <input type="file" id="customFile" runat="server" />
<asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
<asp:Button ID="btnDownTemplate" runat="server" Text="Download Template" />
<asp:HyperLink ID="lnkReport" runat="server" Text="Report" Visible="false" />
<h4>Uploaded</h4>
<asp:GridView ID="gvSuccess" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true">
<Columns><asp:BoundField DataField="EMP_NO" HeaderText="Emp No" /><asp:BoundField DataField="EMP_NAME" HeaderText="Name" /></Columns>
</asp:GridView>
<h4>Errors</h4>
<asp:Button ID="btnExportErr" runat="server" Text="Export Errors" OnClick="btnExportErr_Click" />
<asp:GridView ID="gvError" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true">
<Columns><asp:BoundField DataField="EMP_NO" HeaderText="Emp No" /><asp:BoundField DataField="EMP_NAME" HeaderText="Name" /><asp:BoundField DataField="DATE" HeaderText="Date" DataFormatString="{0:dd/MM/yyyy}" /><asp:BoundField DataField="ERROR_MSG" HeaderText="Error" /></Columns>
</asp:GridView>
</form>
</body>
</html>
