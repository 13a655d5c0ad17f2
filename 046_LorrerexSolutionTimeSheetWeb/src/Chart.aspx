<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Chart.BaseChart" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Chart</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<%-- The charts of CFG_REPORT (TYPE chart) drawn from their SQL over the date range (049 BaseChart, 047's Chart.Chart); a chart's FILTER names the rows it shows. --%>
<div id="header" runat="server">
<button id="btnFilter" runat="server" type="button" visible="false" onclick="$('#divFilter').toggle();">Filter</button>
<div id="divFilter" runat="server">
<table id="tbReport" runat="server"><tr><td>
<div id="trChart" runat="server" visible="false"><asp:Label ID="lblChart" runat="server" Text="Chart" /> <asp:DropDownList ID="ddlChart" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlChart_SelectedIndexChanged" /></div>
<div id="trGrouping" runat="server" visible="false"><ts:DataFilter ID="ddlGrouping" runat="server" /></div>
<div id="trDateRange" runat="server" visible="false"><asp:Label ID="lblDateRange" runat="server" Text="Date Range" /> <c0:UiDatePicker ID="dpStartDate" runat="server" /> <asp:Label ID="lblToDate" runat="server" Text="to" /> <c0:UiDatePicker ID="dpEndDate" runat="server" /></div>
<div id="trPeriodRange" runat="server" visible="false"><asp:Label ID="lblPeriodRange" runat="server" Text="Period Range" /> <asp:Label ID="lblPeriodDate" runat="server" /><asp:DropDownList ID="ddlStartPeriod" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlStartPeriod_SelectedIndexChanged" /> <asp:Label ID="lblToPeriod" runat="server" Text="to" /> <asp:DropDownList ID="ddlEndPeriod" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEndPeriod_SelectedIndexChanged" /></div>
<div id="trYearRange" runat="server" visible="false"><asp:Label ID="lblYearRange" runat="server" Text="Year Range" /> <asp:Label ID="lblYearDate" runat="server" /><asp:DropDownList ID="ddlStartYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlStartYear_SelectedIndexChanged" /> <asp:Label ID="lblToYear" runat="server" Text="to" /> <asp:DropDownList ID="ddlEndYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEndYear_SelectedIndexChanged" /></div>
<div id="trLeave" runat="server" visible="false"><asp:Label ID="lblCode1" runat="server" /> <asp:DropDownList ID="ddlCode1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCode1_SelectedIndexChanged" />
<asp:Label ID="lblCode2" runat="server" Text="Code 2" /> <asp:DropDownList ID="ddlCode2" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCode2_SelectedIndexChanged" />
<asp:Label ID="lblCode3" runat="server" Text="Code 3" /> <asp:DropDownList ID="ddlCode3" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCode3_SelectedIndexChanged" /></div>
<div id="trPrint" runat="server" visible="false"><asp:Button ID="btnView" runat="server" Text="View" OnClick="btnView_Click" /> <asp:Button ID="btnPrint" runat="server" Text="Print" OnClientClick="window.print(); return false;" /></div>
</td></tr></table>
</div>
</div>
<div id="content" runat="server"><asp:Literal ID="litChart" runat="server" /></div>
<c0:BaseCustomGridView ID="gvData" runat="server" OnRowDataBound="gvData_RowDataBound" />
<div id="footer" runat="server"><asp:Literal ID="litScript" runat="server" /></div>
<asp:HiddenField ID="hidChart" runat="server" /><asp:HiddenField ID="hidStartDate" runat="server" /><asp:HiddenField ID="hidEndDate" runat="server" />
</form>
</body>
</html>
