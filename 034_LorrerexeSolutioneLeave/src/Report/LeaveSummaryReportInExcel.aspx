<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.Report.LeaveSummaryReportInExcel" %>
<%@ Register TagPrefix="uc" TagName="LeaveSummaryControl" Src="~/eLeave/Report/LeaveSummaryControl.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:LeaveSummaryControl ID="LeaveSummaryControl1" runat="server" />
</form>
</body>
</html>
