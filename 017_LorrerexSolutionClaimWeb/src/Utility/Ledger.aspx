<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Utility.BaseLedger" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Export GL</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="tbLedger" runat="server">
            <div id="trGrouping" runat="server"><uc:DataFilter ID="dfMapping" runat="server" /></div>
            <div id="trClaimCode" runat="server"><asp:Label ID="lblClaimCode" runat="server" Text="Claim" /> <lw:UiMultiSelect ID="ddlClaimCode" runat="server" /></div>
            <div id="trSubmissionDate" runat="server"><asp:Label ID="lblSubmissionDate" runat="server" Text="Submission Date" /> <lw:UiDatePicker ID="dpSubmissionStartDate" runat="server" />
                <asp:Label ID="lblSubmissionDateTo" runat="server" Text="To" /> <lw:UiDatePicker ID="dpSubmissionEndDate" runat="server" /></div>
            <div id="trDateRange" runat="server"><asp:Label ID="lblDateRange" runat="server" Text="Approval Date" /> <lw:UiDatePicker ID="dpStartDate" runat="server" />
                <asp:Label ID="lblDateTo" runat="server" Text="To" /> <lw:UiDatePicker ID="dpEndDate" runat="server" /></div>
            <div id="trPayrollPeriod" runat="server"><asp:Label ID="lblPayrollPeriod" runat="server" Text="Payroll Period" /> <asp:DropDownList ID="ddlYear" runat="server" />
                <asp:DropDownList ID="ddlPeriod" runat="server"><asp:ListItem Value="" /><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList></div>
            <div id="trCycle" runat="server"><asp:Label ID="lblCycle" runat="server" Text="Cycle" /> <asp:DropDownList ID="ddlCycle" runat="server" /></div>
            <div id="trLedgerFormat" runat="server"><asp:Label ID="lblLedgerFormat" runat="server" Text="Format" />
                <asp:DropDownList ID="ddlLedgerFormat" runat="server"><asp:ListItem Value="1" Text="Excel" /><asp:ListItem Value="2" Text="Text" /></asp:DropDownList></div>
            <div id="trGroupBy" runat="server"><asp:Label ID="lblGroupBy" runat="server" Text="Group By" />
                <asp:DropDownList ID="ddlGroupBy" runat="server"><asp:ListItem Value="" Text="Claim Line" /><asp:ListItem Value="TRANS_NO" Text="Trans No" /></asp:DropDownList></div>
            <div id="trSortBy" runat="server"><asp:Label ID="lblSortBy" runat="server" Text="Sort By" />
                <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="EMP_NO" Text="Emp No" /><asp:ListItem Value="EMP_NAME" Text="Name" /></asp:DropDownList></div>
            <div id="trDocumentDate" runat="server"><asp:Label ID="lblDocumentDate" runat="server" Text="Document Date" /> <lw:UiDatePicker ID="dpDocumentDate" runat="server" /></div>
            <div id="trLock" runat="server"><asp:Label ID="lblLockPeriodCycle" runat="server" Text="Lock Period / Cycle" /> <asp:DropDownList ID="ddlLockPeriod" runat="server" />
                <asp:DropDownList ID="ddlLockCycle" runat="server" /> <asp:CheckBox ID="chkLock" runat="server" Text="Lock" /></div>
            <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
        </div>
    </form>
</body>
</html>
