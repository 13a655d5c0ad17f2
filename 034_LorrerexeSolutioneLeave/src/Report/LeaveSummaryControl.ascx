<%@ Control Language="C#" Inherits="Lorrerex.eSolution.eLeave.Report.LeaveSummaryControl" %>
<asp:Label ID="lblTimeRange" runat="server" />
<asp:Label ID="lblPrintTime" runat="server" />
<asp:GridView ID="reportGridView" runat="server" OnRowDataBound="reportGridView_RowDataBound" />
<asp:GridView ID="clGridView" runat="server" />
