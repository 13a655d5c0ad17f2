<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseReport" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:HyperLink ID="lnkReferrer" runat="server" Text="Back" Visible="false" />
<div id="header" runat="server"><table>
<tr><td>Report</td><td><asp:DropDownList ID="ddlReport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" /></td></tr>
<tr id="trGrouping" runat="server"><td>Grouping</td><td><ts:DataFilter ID="ddlGrouping" runat="server" /></td></tr>
<tr id="trJobNo" runat="server"><td>Job No</td><td><c0:BaseUiMultiSelect ID="ddlJobNo" runat="server" /></td></tr>
<tr id="trDateRange" runat="server"><td>Date</td><td><c0:UiDatePicker ID="dpStartDate" runat="server" /> - <c0:UiDatePicker ID="dpEndDate" runat="server" /></td></tr>
<tr id="trDate" runat="server"><td>Date</td><td><c0:UiDatePicker ID="dpDate" runat="server" /></td></tr>
<tr id="trYearMonth" runat="server"><td><asp:Label ID="lblYearMonth" runat="server" /></td><td><asp:DropDownList ID="ddlYear" runat="server" /><asp:DropDownList ID="ddlMonth" runat="server" /></td></tr>
<tr id="trPeriodRange" runat="server"><td>Period</td><td><asp:DropDownList ID="ddlStartPeriod" runat="server" /> - <asp:DropDownList ID="ddlEndPeriod" runat="server" /></td></tr>
<tr id="trPeriod" runat="server"><td>Period</td><td><asp:DropDownList ID="ddlPeriod" runat="server" /></td></tr>
<tr id="trCycle" runat="server"><td>Cycle</td><td><asp:DropDownList ID="ddlCycle" runat="server" /></td></tr>
<tr id="trPayPeriod" runat="server"><td>Pay Period</td><td><c0:BaseUiMultiSelect ID="ddlPayPeriod" runat="server" /></td></tr>
<tr id="trPayCycle" runat="server"><td>Pay Cycle</td><td><c0:BaseUiMultiSelect ID="ddlPayCycle" runat="server" /></td></tr>
<tr id="trStatus" runat="server"><td>Status</td><td><asp:DropDownList ID="ddlStatus" runat="server" /></td></tr>
<tr id="trStatus2" runat="server"><td>Status</td><td><asp:DropDownList ID="ddlStatus2" runat="server"><asp:ListItem>All</asp:ListItem><asp:ListItem>Pending</asp:ListItem><asp:ListItem>Approved</asp:ListItem><asp:ListItem>Rejected</asp:ListItem></asp:DropDownList></td></tr>
<tr id="trFilter" runat="server"><td><asp:Label ID="lblFilter1" runat="server" Text="Filter" /></td><td><asp:TextBox ID="txtFilter" runat="server" /><asp:Label ID="lblFilter2" runat="server" Visible="false" /></td></tr>
<tr id="trEmpRemark" runat="server"><td>Remark</td><td><asp:TextBox ID="txtEmpRemark" runat="server" /></td></tr>
<tr id="trAmt1" runat="server"><td>Amount</td><td><asp:TextBox ID="txtAmount1" runat="server" /></td></tr>
<tr id="trFormat" runat="server"><td>Format</td><td><asp:DropDownList ID="ddlReportFormat" runat="server"><asp:ListItem Value="1">PDF</asp:ListItem><asp:ListItem Value="2">Excel</asp:ListItem></asp:DropDownList></td></tr>
</table></div>
<input type="hidden" id="hidPeriodCategory" runat="server" />
<asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="BtnPreviewClick" />
</form>
</body>
</html>
