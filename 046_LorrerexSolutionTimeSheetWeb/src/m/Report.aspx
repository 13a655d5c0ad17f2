<%@ Page Title="Report" Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.Report" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<div id="header" runat="server">
<div id="trReport" runat="server"><asp:Label ID="lblReport" runat="server" Text="Report" /> <asp:DropDownList ID="ddlReport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" /></div>
<div id="trGrouping" runat="server"><asp:Label ID="lblEmployee" runat="server" Text="Employee" /> <asp:DropDownList ID="ddlEmployee" runat="server" /></div>
<div id="trJobNo" runat="server"><asp:Label ID="lblJobNo" runat="server" Text="Job No" /> <c0:UiMultiSelect ID="ddlJobNo" runat="server" /></div>
<div id="trDateRange" runat="server"><asp:Label ID="lblDateRange" runat="server" Text="Date" /> <c0:UiDatePicker ID="dpStartDate" runat="server" /> <asp:Label ID="lblDateRangeTo" runat="server" Text="-" /> <c0:UiDatePicker ID="dpEndDate" runat="server" /></div>
<div id="trDate" runat="server"><asp:Label ID="lblDate" runat="server" Text="Date" /> <c0:UiDatePicker ID="dpDate" runat="server" /></div>
<div id="trYearMonth" runat="server"><table><tr><td><asp:Label ID="lblYearMonth" runat="server" /> <asp:DropDownList ID="ddlYear" runat="server" /></td><td id="tdMonth" runat="server"><asp:DropDownList ID="ddlMonth" runat="server" /></td></tr></table></div>
<div id="trPeriodRange" runat="server"><asp:Label ID="lblPeriod" runat="server" Text="Period" /> <asp:DropDownList ID="ddlStartPeriod" runat="server" /> <asp:Label ID="lblPeriodTo" runat="server" Text="-" /> <asp:DropDownList ID="ddlEndPeriod" runat="server" /></div>
<div id="trCycle" runat="server"><asp:Label ID="lblCycle" runat="server" Text="Cycle" /> <asp:DropDownList ID="ddlCycle" runat="server" /></div>
<div id="trPayPeriod" runat="server"><asp:Label ID="lblPayPeriod" runat="server" Text="Pay Period" /> <c0:UiMultiSelect ID="ddlPayPeriod" runat="server" /></div>
<div id="trPayCycle" runat="server"><asp:Label ID="lblPayCycle" runat="server" Text="Pay Cycle" /> <c0:UiMultiSelect ID="ddlPayCycle" runat="server" /></div>
<div id="trStatus" runat="server"><asp:Label ID="lblStatus" runat="server" Text="Status" /> <asp:DropDownList ID="ddlStatus" runat="server"><asp:ListItem>All</asp:ListItem><asp:ListItem>Blank</asp:ListItem><asp:ListItem>Pending</asp:ListItem><asp:ListItem>Approved</asp:ListItem><asp:ListItem>Rejected</asp:ListItem></asp:DropDownList></div>
<div id="trFilter" runat="server"><asp:Label ID="lblFilter" runat="server" Text="Filter" /> <asp:TextBox ID="txtFilter" runat="server" /></div>
<div id="trEmpRemark" runat="server"><asp:Label ID="lblEmpRemark" runat="server" Text="Remark" /> <asp:TextBox ID="txtEmpRemark" runat="server" /></div>
<div id="trAmt1" runat="server"><asp:Label ID="lblAmount1" runat="server" Text="Amount" /> <asp:TextBox ID="txtAmount1" runat="server" /></div>
</div>
<asp:LinkButton ID="btnPreview" runat="server" Text="Preview" OnClick="BtnPreviewClick" />
</asp:Content>
