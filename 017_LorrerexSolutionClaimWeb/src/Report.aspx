<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.BaseReport" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Report</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="mainHeader" runat="server">
        <div id="tbReport" runat="server">
            <div id="trReportType" runat="server"><asp:Label ID="lblReportType" runat="server" Text="Report" /> <asp:DropDownList ID="ddlReportType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlReportType_SelectedIndexChanged" /></div>
            <div id="trGrouping" runat="server"><uc:DataFilter ID="dfMapping" runat="server" /></div>
            <div id="trClaimCode" runat="server"><asp:Label ID="lblClaimCode" runat="server" Text="Claim" /> <c1:UiMultiSelect ID="ddlClaimCode" runat="server" /></div>
            <div id="trSubClaim" runat="server"><asp:Label ID="lblSubClaim" runat="server" Text="Sub Claim" /> <c1:UiMultiSelect ID="ddlSubClaim" runat="server" /></div>
            <div id="trRange" runat="server"><asp:Label ID="lblRange" runat="server" Text="Range" /> <asp:DropDownList ID="ddlRange" runat="server" AutoPostBack="true"><asp:ListItem Value="MEDICAL_DATE" Text="Receipt Date" /><asp:ListItem Value="APPROVED_DATE" Text="Approved Date" /><asp:ListItem Value="START_DATE" Text="Start Date" /><asp:ListItem Value="END_DATE" Text="End Date" /></asp:DropDownList></div>
            <div id="trCurrentMonth" runat="server"><asp:RadioButton ID="rbtnCurrentMonth" runat="server" GroupName="Range" Text="Current Month" /></div>
            <div id="trCurrentPrevMonth" runat="server"><asp:RadioButton ID="rbtnCurrentPrevMonth" runat="server" GroupName="Range" Text="Current and Previous Month" /></div>
            <div id="trDateRange" runat="server"><asp:RadioButton ID="rbtnDateRange" runat="server" GroupName="Range" Text="Date" /> <c1:UiDatePicker ID="dpStartDate" runat="server" /> <asp:Label ID="lblDateTo" runat="server" Text="To" /> <c1:UiDatePicker ID="dpEndDate" runat="server" /></div>
            <div id="trPayrollPeriod" runat="server"><asp:RadioButton ID="rbtnPayrollPeriod" runat="server" GroupName="Range" Text="Payroll Period" /> <asp:DropDownList ID="ddlPeriod" runat="server" /> <asp:DropDownList ID="ddlCycle" runat="server" /></div>
            <div id="trGiroDate" runat="server"><asp:Label ID="lblGiroDate" runat="server" Text="Giro Date" /> <c1:UiDatePicker ID="dpGiroDate" runat="server" /></div>
            <div id="trEntitlementYear" runat="server"><asp:Label ID="lblEntitlementYear" runat="server" Text="Entitlement Year" /> <asp:DropDownList ID="ddlEntitlementYear" runat="server" /> <asp:DropDownList ID="ddlEntitlementMonth" runat="server" /></div>
            <div id="trCutOffDateField" runat="server"><asp:Label ID="lblCutOffDateField" runat="server" Text="Cut-off Date Field" /> <asp:DropDownList ID="ddlCutOffDateField" runat="server" /></div>
            <div id="trDestination" runat="server"><asp:Label ID="lblDestination" runat="server" Text="Destination" /> <asp:DropDownList ID="ddlDestination" runat="server" /></div>
            <div id="trTravelType" runat="server"><asp:Label ID="lblTravelType" runat="server" Text="Travel Type" /> <asp:DropDownList ID="ddlTravelType" runat="server" /></div>
            <div id="trStatus" runat="server"><asp:Label ID="lblStatus" runat="server" Text="Status" /> <asp:DropDownList ID="ddlStatus" runat="server" /></div>
            <div id="trReportFormat" runat="server"><asp:Label ID="lblReportFormat" runat="server" Text="Format" /> <asp:DropDownList ID="ddlReportFormat" runat="server"><asp:ListItem Value="1" Text="Excel" /><asp:ListItem Value="2" Text="PDF" /></asp:DropDownList></div>
        </div>
        <asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="btnPreview_Click" />
        </div>
    </form>
</body>
</html>
