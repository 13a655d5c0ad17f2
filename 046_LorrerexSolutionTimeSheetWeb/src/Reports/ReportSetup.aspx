<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Reports.ReportSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report Setup</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
