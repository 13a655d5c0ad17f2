<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Demo.WebControls" %>
<%@ Register TagPrefix="uc" TagName="CustomReportGrid" Src="~/Controls/CustomReportGrid.ascx" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/Controls/DatePicker.ascx" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectListBox" Src="~/Controls/MultiSelectListBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="GanttGridView" Src="~/Controls/GanttGridView.ascx" %>
<%@ Register TagPrefix="uc" TagName="DateSelect" Src="~/Controls/DateSelect/DateSelect.ascx" %>
<%@ Register TagPrefix="uc" TagName="BaseDateSelect" Src="~/Controls/DateSelect/BaseDateSelect.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web Controls</title></head>
<body>
<form id="form1" runat="server">
    <h3>Report grid (CustomReportGrid)</h3><uc:CustomReportGrid ID="rptEmployee" runat="server" />
    <h3>Date picker (DatePicker)</h3><uc:DatePicker ID="dpHired" runat="server" ShowClearButton="true" />
    <h3>Multi-select list (MultiSelectListBox)</h3><uc:MultiSelectListBox ID="mslEmployee" runat="server" />
    <h3>Gantt grid (GanttGridView)</h3><uc:GanttGridView ID="ganttWeek" runat="server" />
    <h3>Date select (DateSelect)</h3><uc:DateSelect ID="dsWeek" runat="server" />
    <h3>Date select (BaseDateSelect)</h3><uc:BaseDateSelect ID="bdsWeek" runat="server" />
</form>
</body>
</html>
