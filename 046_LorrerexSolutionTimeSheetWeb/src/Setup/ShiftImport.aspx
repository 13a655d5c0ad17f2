<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseShiftImport" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Shift Import</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<%-- The workbook's sheets Shift, Round, Ratio, Break and Allowance, laid out as Template/Import/xml/Shift*.xml (first row the
     column names, the second a description row that is skipped); Download gives Template/Import/xls/ShiftTemplate.xls. --%>
Excel File <asp:FileUpload ID="fuUploads" runat="server" />
<asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
<asp:Button ID="btnDownTemplate" runat="server" Text="Download Template" />
</form>
</body>
</html>
