<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Report.ReportForStandardFlexCel" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectDropDownList" Src="~/Controls/MultiSelectDropDownList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="Form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<input type="hidden" id="TokenValue" runat="server" />
<asp:Panel ID="pnlReport" runat="server" />
<asp:DropDownList ID="ddlRptType" runat="server" AutoPostBack="true" />
<table><tr id="trCompany" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlCompany" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucCompany" runat="server" />
<table><tr id="trDepartment" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlDepartment" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucDepartment" runat="server" />
<table><tr id="trCostCentre" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlCostCentre" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucCostCentre" runat="server" />
<table><tr id="trSection" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlSection" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucSection" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucEmployee" runat="server" />
<table><tr id="trClaimCode" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlClaimCode" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucClaimCode" runat="server" />
<table><tr id="trSubClaim" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlSubClaim" runat="server" DataTextField="SUBCLAIM" DataValueField="CODE" />
<uc:MultiSelectDropDownList ID="ucSubClaim" runat="server" />
<table><tr><td id="tdBaseOnDate" runat="server"></td></tr></table>
<asp:DropDownList ID="ddlDate" runat="server"><asp:ListItem Text="Receipt Date" Value="MEDICAL_DATE" /><asp:ListItem Text="Apply Date" Value="APPLY_DATE" /><asp:ListItem Text="Approved Date" Value="APPROVED_DATE" /><asp:ListItem Text="Travel Start Date" Value="START_DATE" /><asp:ListItem Text="Travel End Date" Value="END_DATE" /></asp:DropDownList>
<table><tr id="trCurrentMonth" runat="server"><td></td></tr></table>
<asp:RadioButton ID="rdbCurrentMonth" runat="server" />
<table><tr id="trCurrentPrevMth" runat="server"><td></td></tr></table>
<asp:RadioButton ID="rdbCurrentPrevMth" runat="server" />
<table><tr id="trDateRange" runat="server"><td></td></tr></table>
<asp:RadioButton ID="rdbDateRange" runat="server" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<table><tr id="trPayrollPeriod" runat="server"><td></td></tr></table>
<asp:RadioButton ID="rdbPayrollPeriod" runat="server" />
<asp:DropDownList ID="ddlPeriod" runat="server"><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlCycle" runat="server"><asp:ListItem>E</asp:ListItem><asp:ListItem>M</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem></asp:DropDownList>
<asp:RadioButton ID="chkValrobexPendingReimbursed" runat="server" />
<table><tr id="trGiroDate" runat="server"><td></td></tr></table>
<lx:WebDateChooser ID="wdcGiroDate" runat="server" />
<table><tr id="trEntYear" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlEntYear" runat="server" />
<table><tr id="trCutOffDateField" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlCutOffDateField" runat="server"><asp:ListItem Text="Termination Date" Value="TERMINATION_DATE" /><asp:ListItem Text="Last Payment Date" Value="LAST_PAYMENT_DATE" /></asp:DropDownList>
<table><tr id="trDestination" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlDestination" runat="server" />
<table><tr id="trTravelType" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlTravelType" runat="server" />
<table><tr id="trFlowGroup" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlFlowGroup" runat="server" DataTextField="sFlowGroupDesc" DataValueField="sFlowGroup" />
<table><tr id="trFlowQuery" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlFlowQuery" runat="server" DataTextField="sQueryDesc" DataValueField="sQueryCode" />
<table><tr id="trStatus" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlStatus" runat="server" />
<table><tr id="trCat" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlReportCat" runat="server"><asp:ListItem Text="Summary" Value="Summary" /><asp:ListItem Text="Detail" Value="Detail" /></asp:DropDownList>
<asp:DropDownList ID="ddlRptFormat" runat="server"><asp:ListItem Text="Excel" Value="1" /><asp:ListItem Text="PDF" Value="2" /></asp:DropDownList>
<asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Text="Employee No" Value="EMP_NO" /><asp:ListItem Text="Employee Name" Value="EMP_NAME" /></asp:DropDownList>
<lx:TSButton ID="btnPreviewReport" runat="server" OnClick="btnView_Click" Text="Preview" />
</form>
</body>
</html>
