<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveAdd" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="go" runat="server">
<uc:EmployeeList ID="EmployeeList1" runat="server" />
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<table><tr id="trLeaveInfo" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlLeaveInfo" runat="server" />
<asp:Label ID="lblFullEntitle" runat="server" Text="Full Entitlement" />
<asp:TextBox ID="txtFullEntitle" runat="server" />
<asp:Label ID="lblBF" runat="server" Text="B/F" />
<asp:TextBox ID="txtBF" runat="server" />
<asp:Label ID="lblAdjust" runat="server" Text="Adjustment" />
<asp:TextBox ID="txtAdjust" runat="server" />
<asp:Label ID="lblCurrentEntitle" runat="server" Text="Current Entitlement" />
<asp:TextBox ID="txtCurrentEntitle" runat="server" />
<asp:Label ID="lblTaken" runat="server" Text="Taken" />
<asp:TextBox ID="txtTaken" runat="server" />
<asp:Label ID="lblBalance" runat="server" Text="Balance" />
<asp:TextBox ID="txtBalance" runat="server" />
<asp:Label ID="lblFullYear" runat="server" Text="Full Year" />
<asp:TextBox ID="txtFullYear" runat="server" />
<asp:Label ID="lblTotalTaken" runat="server" Text="Total Taken" />
<asp:TextBox ID="txtTotalTaken" runat="server" />
<asp:Label ID="lblTotalBalance" runat="server" Text="Total Balance" />
<asp:TextBox ID="txtTotalBalance" runat="server" />
<asp:Label ID="lblOIL" runat="server" Text="Off in Lieu" />
<asp:TextBox ID="txtOIL" runat="server" />
<asp:Label ID="lblTotalEntitle" runat="server" Text="Total Entitlement" />
<asp:TextBox ID="txtTotalEntitle" runat="server" />
<div style="display:none">
<asp:TextBox ID="txtTotalEntitleANNU" runat="server" />
<asp:TextBox ID="txtYtdAllocation" runat="server" />
<asp:TextBox ID="txtBfMinusTaken" runat="server" />
<asp:TextBox ID="txtFullBfMinusTaken" runat="server" />
<asp:TextBox ID="txtFullEmpEnt" runat="server" />
<asp:TextBox ID="txtBfMinusTotalTaken" runat="server" />
<asp:TextBox ID="txtTxBfMinusTotalTaken" runat="server" />
<asp:TextBox ID="txtToClear" runat="server" />
<asp:TextBox ID="txtBfMinusTTakenAdju" runat="server" />
<asp:TextBox ID="txtForfeit" runat="server" />
<asp:TextBox ID="txtLoginPeriodBalance" runat="server" />
<asp:TextBox ID="txtLoginPeriodEntitle" runat="server" />
<asp:TextBox ID="txtLoginPeriodBalInfo" runat="server" />
<asp:TextBox ID="txtLoginPeriodTakenInfo" runat="server" />
</div>
<table><tr id="trLvMsg" runat="server" visible="false"><td><asp:Panel ID="pnlLvMsg" runat="server" /></td></tr></table>
<table id="Table1" runat="server"><tr><td>
<asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" />
<table><tr id="trRemarkOption" runat="server"><td><asp:Label ID="lblRemarkOption" runat="server" Text="Remark Option" />
<asp:DropDownList ID="ddlRemarkOption" runat="server" OnSelectedIndexChanged="ddlRemarkOption_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trDescription" runat="server"><td><asp:Label ID="lbRemarkDesc" runat="server" /></td></tr></table>
<asp:Label ID="lblEmpNo" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnEmpList" runat="server" Text="Emp List" OnClick="btnEmpList_Click" />
<asp:ImageButton ID="imgInfo" runat="server" Visible="false" />
<table><tr id="trEmpInfo" runat="server" visible="false"><td><table id="tblInfo" runat="server"></table></td></tr></table>
<table><tr id="trInfoWorkingDay" runat="server" visible="false"><td><asp:Label ID="lblTotalWorkingDayTitle" runat="server" Text="Total Working Days" />
<asp:Label ID="lblTotalWorkingDay" runat="server" /></td></tr></table>
<table><tr id="trBlockLeaveStatus" runat="server" visible="false"><td><asp:Label ID="lblBlockLeaveStatus" runat="server" Text="Block Leave" />
<asp:CheckBox ID="chkBlockLeaveStatus" runat="server" /></td></tr></table>
<asp:Label ID="lblDept" runat="server" Text="Department" />
<asp:Label ID="txtDept" runat="server" />
<table><tr id="trRelation" runat="server"><td><asp:Label ID="lblChild" runat="server" Text="Child" />
<asp:DropDownList ID="ddlChild" runat="server" /></td></tr></table>
<asp:Label ID="lblStartDate" runat="server" Text="Start Date" />
<input type="text" id="txtStartDate" runat="server" style="display:none" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" AutoPostBack-ValueChanged="true" />
<asp:DropDownList ID="ddlStartTime" runat="server" />
<asp:Label ID="lblEndDate" runat="server" Text="End Date" />
<input type="text" id="txtEndDate" runat="server" style="display:none" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" AutoPostBack-ValueChanged="true" />
<asp:DropDownList ID="ddlEndTime" runat="server" />
<table><tr id="trNoOfDay" runat="server"><td><asp:Label ID="lblNoOfDay" runat="server" Text="No. of Days" />
<asp:Label ID="valNoOfDay" runat="server" /></td></tr></table>
<table><tr id="trNoOfHour" runat="server"><td><asp:Label ID="lblNoOfHour" runat="server" Text="No. of Hours" />
<asp:DropDownList ID="ddlHour" runat="server" />
<asp:CheckBox ID="chkViewDetails2" runat="server" Text="View Details" AutoPostBack="true" OnCheckedChanged="chkViewDetails2_CheckedChanged" />
<asp:DropDownList ID="ddlFactor" runat="server" Visible="false" />
<asp:Label ID="valNoOfHour" runat="server" /></td></tr></table>
<table><tr id="trAMPM" runat="server"><td><asp:Label ID="lblAMPM" runat="server" Text="AM/PM" />
<asp:DropDownList ID="ddlAMPM" runat="server"><asp:ListItem Value="" /><asp:ListItem>AM</asp:ListItem><asp:ListItem>PM</asp:ListItem></asp:DropDownList>
<asp:CheckBox ID="chkViewDetails" runat="server" Text="View Details" AutoPostBack="true" OnCheckedChanged="chkViewDetails_CheckedChanged" /></td></tr></table>
<table><tr id="trShift" runat="server" visible="false"><td><asp:Label ID="lblShift" runat="server" Text="Shift" />
<asp:DropDownList ID="ddlShift" runat="server" /></td></tr></table>
<table><tr id="trTimeReason" runat="server"><td><asp:Label ID="lblTimeReason" runat="server" Text="Time Reason" />
<asp:DropDownList ID="ddlTimeReason" runat="server" /></td></tr></table>
<table><tr id="trTime" runat="server"><td><asp:Label ID="lblTime" runat="server" Text="Time" />
<asp:DropDownList ID="ddlTimeIn" runat="server" />
<asp:DropDownList ID="ddlTimeOut" runat="server" /></td></tr></table>
<table><tr id="trCcEmpGrp" runat="server"><td><asp:Label ID="lblCcEmpGrp" runat="server" Text="CC Employee Group" />
<asp:CheckBox ID="chkCcEmpGrp" runat="server" />
<asp:LinkButton ID="lnkSetupEmpGrp" runat="server" Text="Setup Emp Grp" OnClick="lnkSetupEmpGrp_Click" /></td></tr></table>
<table><tr id="trReference" runat="server"><td><asp:Label ID="lblReference" runat="server" Text="Reference" />
<input type="text" id="txtReference" runat="server" /></td></tr></table>
<table><tr id="trType" runat="server" visible="false"><td><asp:Label ID="lblType" runat="server" Text="Type" />
<asp:DropDownList ID="ddlType" runat="server" /></td></tr></table>
<table><tr id="trRemarks" runat="server"><td><asp:Label ID="lblRemarks" runat="server" Text="Remarks" />
<input type="text" id="txtRemarks" runat="server" /></td></tr></table>
<table><tr id="trFamily" runat="server"><td><asp:Label ID="lblFamily" runat="server" Text="Family Accompanied" />
<asp:TextBox ID="txtFamily" runat="server" /></td></tr></table>
<table><tr id="trAttachment" runat="server"><td><asp:Label ID="lblAttachment" runat="server" Text="Attachment" />
<asp:FileUpload ID="fuFile" runat="server" />
<asp:HyperLink ID="valAttachment1" runat="server" Text="val Attachment1" /></td></tr></table>
<table><tr id="trAttachInfo" runat="server"><td><asp:Label ID="lblInfo" runat="server" /></td></tr></table>
<table><tr id="trApprovalFlow" runat="server"><td><asp:Label ID="lblApprovalFlow" runat="server" Text="Approval Flow" />
<asp:Literal ID="litApprovalFlow" runat="server" /></td></tr></table>
<table><tr id="trAuthoriser" runat="server"><td><asp:Label ID="lblAuthoriser" runat="server" Text="Authoriser" />
<asp:DropDownList ID="ddlAuthoriser" runat="server" /></td></tr></table>
<table><tr id="trCDOfficer" runat="server"><td><asp:Label ID="lblCoverDutyOfficer" runat="server" Text="Cover Duty Officer" />
<asp:DropDownList ID="ddlCDOfficer" runat="server" /></td></tr></table>
<table><tr id="trSup1" runat="server"><td><asp:Label ID="lbl1stSup" runat="server" Text="1st Supervisor" />
<asp:DropDownList ID="ddlSup1" runat="server" />
<asp:LinkButton ID="lnkSaveSup" runat="server" Text="Save Sup" /></td></tr></table>
<table><tr id="trSup2" runat="server"><td><asp:Label ID="lbl2ndSup" runat="server" Text="2nd Supervisor" />
<asp:DropDownList ID="ddlSup2" runat="server" /></td></tr></table>
<table><tr id="trSup3" runat="server"><td><asp:Label ID="lbl3rdSup" runat="server" Text="3rd Supervisor" />
<asp:DropDownList ID="ddlSup3" runat="server" /></td></tr></table>
<table><tr id="trSup4" runat="server"><td><asp:Label ID="lbl4thSup" runat="server" Text="4th Supervisor" />
<asp:DropDownList ID="ddlSup4" runat="server" /></td></tr></table>
<table><tr id="trSup5" runat="server"><td><asp:Label ID="lbl5thSup" runat="server" Text="5th Supervisor" />
<asp:DropDownList ID="ddlSup5" runat="server" /></td></tr></table>
<table><tr id="trLink" runat="server" visible="false"><td><asp:Label ID="lblLink" runat="server" />
<a id="aLink" runat="server">Link</a></td></tr></table>
<table><tr id="trConvertNPL" runat="server" visible="false"><td><asp:Label ID="lblConvertNPL" runat="server" />
<asp:RadioButton ID="rbConvertNPL1" runat="server" />
<asp:RadioButton ID="rbConvertNPL2" runat="server" /></td></tr></table>
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</td></tr></table>
<div style="display:none">
<asp:Label ID="lblPage" runat="server" />
<asp:Label ID="valPage" runat="server" />
<asp:Label ID="lblID" runat="server" />
<asp:Label ID="lblMethod" runat="server" />
<asp:Label ID="lblRefFlag" runat="server" />
<asp:Label ID="lblMaritalStatus" runat="server" />
<asp:Label ID="lblSex" runat="server" />
<asp:Label ID="lblFil" runat="server" />
<asp:Label ID="lblFullHalf" runat="server" />
<asp:Label ID="lblConfirmationDate" runat="server" />
<asp:Label ID="lblConfirmApply" runat="server" />
<asp:Label ID="lblCh" runat="server" />
<asp:Label ID="lblHideAmPm" runat="server" />
<asp:Label ID="lblAdvOn" runat="server" />
<asp:Label ID="lblValueChange" runat="server" />
<asp:Label ID="lblHRAlert" runat="server" />
<asp:Label ID="lblBlockLvl" runat="server" />
<asp:Label ID="lblBlockLvlFixed" runat="server" />
<asp:Label ID="lblAutoApproved" runat="server" />
<asp:Label ID="lblCcRequired" runat="server" />
<asp:Label ID="lblHiredDate" runat="server" />
<asp:Label ID="lblChangeDate" runat="server" />
<asp:Label ID="lblOldScheme" runat="server" />
<asp:Label ID="lblDOB" runat="server" />
<asp:Label ID="lblPeriodApply" runat="server" />
<asp:Label ID="lblDecBalance" runat="server" />
<asp:Label ID="lblNationality" runat="server" />
<asp:Label ID="lblNationalityList" runat="server" />
<asp:Label ID="valChild" runat="server" />
<asp:Label ID="lblUnchanged" runat="server" />
<asp:Label ID="lblChildMaxByEmp" runat="server" />
<asp:Label ID="lblAllowCode" runat="server" />
<asp:Label ID="lblCDOOn" runat="server" />
<asp:Label ID="lblSuppDoc" runat="server" />
<asp:Label ID="lblTerminationDate" runat="server" />
<asp:Label ID="lblCountry" runat="server" />
<asp:Label ID="lblUrgentDY" runat="server" />
<asp:Label ID="lblMapRel" runat="server" />
<asp:Label ID="lblCategory" runat="server" />
<asp:Label ID="lblPH" runat="server" />
<asp:Label ID="lblNoAlert" runat="server" />
<asp:Label ID="lblReasonFlag" runat="server" />
<asp:Label ID="lblLeaveScheme" runat="server" />
<asp:Label ID="lblDay" runat="server" />
<asp:Label ID="lblSupervisorList" runat="server" />
<asp:Label ID="lblSupervisorList2" runat="server" />
<asp:Label ID="lblSupervisorList3" runat="server" />
<asp:Label ID="lblSupervisorList4" runat="server" />
<asp:Label ID="lblSupervisorList5" runat="server" />
<asp:Label ID="lblChildLeave" runat="server" />
<asp:Label ID="lblChildSelect" runat="server" />
<asp:Label ID="lblChildYear" runat="server" />
<asp:Label ID="lblChildMaxNo" runat="server" />
<asp:Label ID="lblChildMax" runat="server" />
<asp:Label ID="lblChildNationality" runat="server" />
<asp:Label ID="lblChildAgeMeth" runat="server" />
<asp:Label ID="lblConsumeEnt" runat="server" />
<asp:Label ID="lblHRAppr" runat="server" />
<asp:Label ID="lblAdvMapValue" runat="server" />
<asp:Label ID="lblN3Claim" runat="server" />
<asp:Label ID="lblPayGroup" runat="server" />
<asp:Label ID="lblConfirmDateApply" runat="server" />
<asp:Label ID="lblSelected" runat="server" />
<asp:Label ID="lblSuppDoc2" runat="server" />
<asp:Label ID="lblVarBudget" runat="server" />
<asp:Label ID="lblHrEmpNo" runat="server" />
<asp:Label ID="lblAdvEntLv" runat="server" />
<asp:Label ID="lblEntpCategory1" runat="server" />
<asp:Label ID="lblEntpCategory2" runat="server" />
<asp:Label ID="lblLinkHide" runat="server" />
<asp:Label ID="lblIncPh" runat="server" />
<asp:Label ID="lblForbidLeave" runat="server" />
<asp:Label ID="lblDecYtd" runat="server" />
<asp:Label ID="lblEntMethod" runat="server" />
<asp:Label ID="lblHourPerDay" runat="server" />
<asp:Label ID="lblMaxDayPerApp" runat="server" />
<asp:Label ID="lblGroupCode" runat="server" />
<asp:Label ID="lblN1Claim" runat="server" />
<asp:Label ID="lblLeaveType" runat="server" />
<asp:Label ID="lblAttachMand" runat="server" />
<asp:Label ID="lblEmateBlock" runat="server" />
<asp:Label ID="lblDayWorkPerWeek" runat="server" />
<asp:Label ID="lblPrLevel" runat="server" />
</div>
<table id="Table2" runat="server" visible="false"><tr><td>
<table><tr id="trTravel" runat="server"><td><asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Date"><ItemTemplate><lx:WebDateChooser ID="wdcTravelDate" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Place"><ItemTemplate><asp:TextBox ID="txtPlace" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Travel Info"><ItemTemplate><asp:TextBox ID="txtTravelInfo" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Address"><ItemTemplate><asp:TextBox ID="txtTravelAddr" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Phone"><ItemTemplate><asp:TextBox ID="txtTravelPhone" runat="server" /></ItemTemplate></asp:TemplateColumn>
</Columns></asp:DataGrid></td></tr></table>
<table><tr id="trTravel2" runat="server"><td><label for="txtTravelDestination">Destination</label> <asp:TextBox ID="txtTravelDestination" runat="server" />
<label for="txtTravelReason">Reason</label> <asp:TextBox ID="txtTravelReason" runat="server" />
<label for="txtTravelDeparture">Departure</label> <asp:TextBox ID="txtTravelDeparture" runat="server" />
<label for="txtTravelReturn">Return</label> <asp:TextBox ID="txtTravelReturn" runat="server" />
<label for="ddlTravelClass">Class</label> <asp:DropDownList ID="ddlTravelClass" runat="server" />
<label for="txtTravelRoute">Route</label> <asp:TextBox ID="txtTravelRoute" runat="server" />
<label for="txtTravelTransport">Transport</label> <asp:TextBox ID="txtTravelTransport" runat="server" />
<label for="txtTravelTicket">Ticket</label> <asp:TextBox ID="txtTravelTicket" runat="server" />
<label for="ddlFlightInsurance">Flight Insurance</label> <asp:DropDownList ID="ddlFlightInsurance" runat="server" />
<label for="ddlCarTransfer">Car Transfer</label> <asp:DropDownList ID="ddlCarTransfer" runat="server" />
<label for="txtOtherService">Other Service</label> <asp:TextBox ID="txtOtherService" runat="server" />
<label for="txtHotelInfo">Hotel</label> <asp:TextBox ID="txtHotelInfo" runat="server" />
<label for="txtAdvanceCash">Advance Cash</label> <asp:TextBox ID="txtAdvanceCash" runat="server" />
<label for="txtTravelRemark">Remark</label> <asp:TextBox ID="txtTravelRemark" runat="server" /></td></tr></table>
<asp:Label ID="lblSecondPage1" runat="server" />
<asp:Label ID="lblSecondPage2" runat="server" />
<asp:Label ID="lblSecondPage3" runat="server" />
<asp:RadioButtonList ID="rblSecondPage1" runat="server" />
<asp:Label ID="lblSecondPage4" runat="server" />
<asp:DropDownList ID="ddlSecondPage1" runat="server" />
<asp:Label ID="lblSecondPage5" runat="server" />
<asp:TextBox ID="txtSecondPage1" runat="server" />
<asp:Label ID="lblSecondPage6" runat="server" />
<asp:RadioButtonList ID="rblSecondPage2" runat="server" />
<asp:Label ID="lblSecondPage7" runat="server" />
<asp:TextBox ID="txtSecondPage2" runat="server" />
<asp:Button ID="btnProceed" runat="server" Text="Proceed" OnClick="btnProceed_Click" />
<asp:Button ID="btnCancel2" runat="server" Text="Cancel" OnClick="btnCancel2_Click" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Label3" runat="server" />
</td></tr></table>
<table id="Table3" runat="server" visible="false"><tr><td>
<asp:Label ID="lblThirdPage1" runat="server" />
<asp:Label ID="lblThirdPage2" runat="server" />
<asp:Label ID="lblThirdPage3" runat="server" />
<asp:Label ID="lblThirdPage4" runat="server" />
<asp:Button ID="btnAcknowledge" runat="server" Text="Acknowledge" OnClick="btnAcknowledge_Click" />
<asp:Button ID="btnCancel3" runat="server" Text="Cancel" OnClick="btnCancel3_Click" /></td></tr></table>
<input type="hidden" id="hidPrompt" runat="server" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Panel ID="pnlEmpSearch" runat="server" />
<asp:Label ID="lblSerachTitle1" runat="server" />
<div id="ifrmEmpSearch" runat="server"></div>
<asp:Label ID="Label2" runat="server" />
<asp:ImageButton ID="imgClose" runat="server" ImageUrl="~/img/cancel.gif" AlternateText="Close" ToolTip="Close" />
<asp:Label ID="lblCurMonthHead" runat="server" />
<asp:GridView ID="gvCurMonth" runat="server" />
<asp:Label ID="lblServiceYearHead" runat="server" />
<asp:GridView ID="gvServiceYear" runat="server" />
<asp:Label ID="lblCurMonthBal" runat="server" />
<asp:Label ID="lblServiceYearBal" runat="server" />
</form>
</body>
</html>
