<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.Report.LeaveSummaryReport" %>
<%@ Register TagPrefix="uc" TagName="LeaveSummaryControl" Src="~/eLeave/Report/LeaveSummaryControl.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<uc:LeaveSummaryControl ID="LeaveSummaryControl1" runat="server" />
<asp:Button ID="btnExportExcel" runat="server" Text="Export Excel" OnClick="btnExportExcel_Click" />
</form>
</body>
</html>
