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
Report Type <asp:DropDownList ID="ddlRptType" runat="server" AutoPostBack="true" />
<table><tr id="trCompany" runat="server"><td>Company <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucCompany" runat="server" /></td></tr></table>
<table><tr id="trDepartment" runat="server"><td>Department <asp:DropDownList ID="ddlDepartment" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucDepartment" runat="server" /></td></tr></table>
<table><tr id="trCostCentre" runat="server"><td>Cost Centre <asp:DropDownList ID="ddlCostCentre" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucCostCentre" runat="server" /></td></tr></table>
<table><tr id="trSection" runat="server" visible="false"><td>Section <asp:DropDownList ID="ddlSection" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucSection" runat="server" /></td></tr></table>
Employee <asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucEmployee" runat="server" />
<table><tr id="trClaimCode" runat="server"><td>Claim Code <asp:DropDownList ID="ddlClaimCode" runat="server" DataTextField="NAME" DataValueField="ID" />
<uc:MultiSelectDropDownList ID="ucClaimCode" runat="server" /></td></tr></table>
<table><tr id="trSubClaim" runat="server"><td>Sub Claim <asp:DropDownList ID="ddlSubClaim" runat="server" DataTextField="SUBCLAIM" DataValueField="CODE" />
<uc:MultiSelectDropDownList ID="ucSubClaim" runat="server" /></td></tr></table>
<table><tr><td id="tdBaseOnDate" runat="server">Based On <asp:DropDownList ID="ddlDate" runat="server"><asp:ListItem Text="Receipt Date" Value="MEDICAL_DATE" /><asp:ListItem Text="Apply Date" Value="APPLY_DATE" /><asp:ListItem Text="Approved Date" Value="APPROVED_DATE" /><asp:ListItem Text="Travel Start Date" Value="START_DATE" /><asp:ListItem Text="Travel End Date" Value="END_DATE" /></asp:DropDownList></td></tr></table>
<table><tr id="trCurrentMonth" runat="server"><td>Period <asp:RadioButton ID="rdbCurrentMonth" runat="server" GroupName="Period" Checked="true" Text="Current Month" /></td></tr></table>
<table><tr id="trCurrentPrevMth" runat="server"><td><asp:RadioButton ID="rdbCurrentPrevMth" runat="server" GroupName="Period" Text="Current and Previous Month" /></td></tr></table>
<table><tr id="trDateRange" runat="server"><td><asp:RadioButton ID="rdbDateRange" runat="server" GroupName="Period" Text="Date Range" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
to <lx:WebDateChooser ID="wdcEndDate" runat="server" /></td></tr></table>
<table><tr id="trPayrollPeriod" runat="server"><td><asp:RadioButton ID="rdbPayrollPeriod" runat="server" GroupName="Period" Text="Payroll Period" />
<asp:DropDownList ID="ddlPeriod" runat="server"><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList>
Cycle <asp:DropDownList ID="ddlCycle" runat="server"><asp:ListItem>E</asp:ListItem><asp:ListItem>M</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem></asp:DropDownList></td></tr></table>
<asp:RadioButton ID="chkValrobexPendingReimbursed" runat="server" Text="Pending Reimbursement" Visible="false" />
<table><tr id="trGiroDate" runat="server"><td>Giro Date <lx:WebDateChooser ID="wdcGiroDate" runat="server" /></td></tr></table>
<table><tr id="trEntYear" runat="server" visible="false"><td>Entitlement Year <asp:DropDownList ID="ddlEntYear" runat="server" /></td></tr></table>
<table><tr id="trCutOffDateField" runat="server" visible="false"><td>Cut-off Date Field <asp:DropDownList ID="ddlCutOffDateField" runat="server"><asp:ListItem Text="Termination Date" Value="TERMINATION_DATE" /><asp:ListItem Text="Last Payment Date" Value="LAST_PAYMENT_DATE" /></asp:DropDownList></td></tr></table>
<table><tr id="trDestination" runat="server" visible="false"><td>Destination <asp:DropDownList ID="ddlDestination" runat="server" /></td></tr></table>
<table><tr id="trTravelType" runat="server" visible="false"><td>Travel Type <asp:DropDownList ID="ddlTravelType" runat="server" /></td></tr></table>
<table><tr id="trFlowGroup" runat="server" visible="false"><td>Flow Group <asp:DropDownList ID="ddlFlowGroup" runat="server" DataTextField="sFlowGroupDesc" DataValueField="sFlowGroup" /></td></tr></table>
<table><tr id="trFlowQuery" runat="server" visible="false"><td>Flow Query <asp:DropDownList ID="ddlFlowQuery" runat="server" DataTextField="sQueryDesc" DataValueField="sQueryCode" /></td></tr></table>
<table><tr id="trStatus" runat="server"><td>Status <asp:DropDownList ID="ddlStatus" runat="server" /></td></tr></table>
<table><tr id="trCat" runat="server"><td>Report Category <asp:DropDownList ID="ddlReportCat" runat="server"><asp:ListItem Text="Summary" Value="Summary" /><asp:ListItem Text="Detail" Value="Detail" /></asp:DropDownList></td></tr></table>
Format <asp:DropDownList ID="ddlRptFormat" runat="server"><asp:ListItem Text="Excel" Value="1" /><asp:ListItem Text="PDF" Value="2" /></asp:DropDownList>
Sort By <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Text="Employee No" Value="EMP_NO" /><asp:ListItem Text="Employee Name" Value="EMP_NAME" /></asp:DropDownList>
<lx:TSButton ID="btnPreviewReport" runat="server" OnClick="btnView_Click" Text="Preview" />
</form>
</body>
</html>
