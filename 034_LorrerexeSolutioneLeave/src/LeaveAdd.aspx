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
<asp:Label ID="lblFullEntitle" runat="server" />
<asp:TextBox ID="txtFullEntitle" runat="server" />
<asp:Label ID="lblBF" runat="server" />
<asp:TextBox ID="txtBF" runat="server" />
<asp:Label ID="lblAdjust" runat="server" />
<asp:TextBox ID="txtAdjust" runat="server" />
<asp:Label ID="lblCurrentEntitle" runat="server" />
<asp:TextBox ID="txtCurrentEntitle" runat="server" />
<asp:Label ID="lblTaken" runat="server" />
<asp:TextBox ID="txtTaken" runat="server" />
<asp:Label ID="lblBalance" runat="server" />
<asp:TextBox ID="txtBalance" runat="server" />
<asp:Label ID="lblFullYear" runat="server" />
<asp:TextBox ID="txtFullYear" runat="server" />
<asp:Label ID="lblTotalTaken" runat="server" />
<asp:TextBox ID="txtTotalTaken" runat="server" />
<asp:Label ID="lblTotalBalance" runat="server" />
<asp:TextBox ID="txtTotalBalance" runat="server" />
<asp:Label ID="lblOIL" runat="server" />
<asp:TextBox ID="txtOIL" runat="server" />
<asp:Label ID="lblTotalEntitle" runat="server" />
<asp:TextBox ID="txtTotalEntitle" runat="server" />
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
<table><tr id="trLvMsg" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlLvMsg" runat="server" />
<table id="Table1" runat="server"></table>
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" />
<table><tr id="trRemarkOption" runat="server"><td></td></tr></table>
<asp:Label ID="lblRemarkOption" runat="server" />
<asp:DropDownList ID="ddlRemarkOption" runat="server" />
<table><tr id="trDescription" runat="server"><td></td></tr></table>
<asp:Label ID="lbRemarkDesc" runat="server" />
<asp:Label ID="lblEmpNo" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" />
<asp:Button ID="btnEmpList" runat="server" Text="Emp List" />
<asp:ImageButton ID="imgInfo" runat="server" />
<table><tr id="trEmpInfo" runat="server"><td></td></tr></table>
<table id="tblInfo" runat="server"></table>
<table><tr id="trInfoWorkingDay" runat="server"><td></td></tr></table>
<asp:Label ID="lblTotalWorkingDayTitle" runat="server" />
<asp:Label ID="lblTotalWorkingDay" runat="server" />
<table><tr id="trBlockLeaveStatus" runat="server"><td></td></tr></table>
<asp:Label ID="lblBlockLeaveStatus" runat="server" />
<asp:CheckBox ID="chkBlockLeaveStatus" runat="server" />
<asp:Label ID="lblDept" runat="server" />
<asp:Label ID="txtDept" runat="server" />
<table><tr id="trRelation" runat="server"><td></td></tr></table>
<asp:Label ID="lblChild" runat="server" />
<asp:DropDownList ID="ddlChild" runat="server" />
<asp:Label ID="lblStartDate" runat="server" />
<input type="text" id="txtStartDate" runat="server" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" AutoPostBack-ValueChanged="true" />
<asp:DropDownList ID="ddlStartTime" runat="server" />
<asp:Label ID="lblEndDate" runat="server" />
<input type="text" id="txtEndDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" AutoPostBack-ValueChanged="true" />
<asp:DropDownList ID="ddlEndTime" runat="server" />
<table><tr id="trNoOfDay" runat="server"><td></td></tr></table>
<asp:Label ID="lblNoOfDay" runat="server" />
<asp:Label ID="valNoOfDay" runat="server" />
<table><tr id="trNoOfHour" runat="server"><td></td></tr></table>
<asp:Label ID="lblNoOfHour" runat="server" />
<asp:DropDownList ID="ddlHour" runat="server" />
<asp:CheckBox ID="chkViewDetails2" runat="server" />
<asp:DropDownList ID="ddlFactor" runat="server" />
<asp:Label ID="valNoOfHour" runat="server" />
<table><tr id="trAMPM" runat="server"><td></td></tr></table>
<asp:Label ID="lblAMPM" runat="server" />
<asp:DropDownList ID="ddlAMPM" runat="server"><asp:ListItem Value="" /><asp:ListItem>AM</asp:ListItem><asp:ListItem>PM</asp:ListItem></asp:DropDownList>
<asp:CheckBox ID="chkViewDetails" runat="server" AutoPostBack="true" OnCheckedChanged="chkViewDetails_CheckedChanged" />
<table><tr id="trShift" runat="server"><td></td></tr></table>
<asp:Label ID="lblShift" runat="server" />
<asp:DropDownList ID="ddlShift" runat="server" />
<table><tr id="trTimeReason" runat="server"><td></td></tr></table>
<asp:Label ID="lblTimeReason" runat="server" />
<asp:DropDownList ID="ddlTimeReason" runat="server" />
<table><tr id="trTime" runat="server"><td></td></tr></table>
<asp:Label ID="lblTime" runat="server" />
<asp:DropDownList ID="ddlTimeIn" runat="server" />
<asp:DropDownList ID="ddlTimeOut" runat="server" />
<table><tr id="trCcEmpGrp" runat="server"><td></td></tr></table>
<asp:Label ID="lblCcEmpGrp" runat="server" />
<asp:CheckBox ID="chkCcEmpGrp" runat="server" />
<asp:LinkButton ID="lnkSetupEmpGrp" runat="server" Text="Setup Emp Grp" />
<table><tr id="trReference" runat="server"><td></td></tr></table>
<asp:Label ID="lblReference" runat="server" />
<input type="text" id="txtReference" runat="server" />
<table><tr id="trType" runat="server"><td></td></tr></table>
<asp:Label ID="lblType" runat="server" />
<asp:DropDownList ID="ddlType" runat="server" />
<table><tr id="trRemarks" runat="server"><td></td></tr></table>
<asp:Label ID="lblRemarks" runat="server" />
<input type="text" id="txtRemarks" runat="server" />
<table><tr id="trFamily" runat="server"><td></td></tr></table>
<asp:Label ID="lblFamily" runat="server" />
<asp:TextBox ID="txtFamily" runat="server" />
<table><tr id="trAttachment" runat="server"><td></td></tr></table>
<asp:Label ID="lblAttachment" runat="server" />
<asp:FileUpload ID="fuFile" runat="server" />
<asp:HyperLink ID="valAttachment1" runat="server" Text="val Attachment1" />
<table><tr id="trAttachInfo" runat="server"><td></td></tr></table>
<asp:Label ID="lblInfo" runat="server" />
<table><tr id="trApprovalFlow" runat="server"><td></td></tr></table>
<asp:Label ID="lblApprovalFlow" runat="server" />
<asp:Literal ID="litApprovalFlow" runat="server" />
<table><tr id="trAuthoriser" runat="server"><td></td></tr></table>
<asp:Label ID="lblAuthoriser" runat="server" />
<asp:DropDownList ID="ddlAuthoriser" runat="server" />
<table><tr id="trCDOfficer" runat="server"><td></td></tr></table>
<asp:Label ID="lblCoverDutyOfficer" runat="server" />
<asp:DropDownList ID="ddlCDOfficer" runat="server" />
<table><tr id="trSup1" runat="server"><td></td></tr></table>
<asp:Label ID="lbl1stSup" runat="server" />
<asp:DropDownList ID="ddlSup1" runat="server" />
<asp:LinkButton ID="lnkSaveSup" runat="server" Text="Save Sup" />
<table><tr id="trSup2" runat="server"><td></td></tr></table>
<asp:Label ID="lbl2ndSup" runat="server" />
<asp:DropDownList ID="ddlSup2" runat="server" />
<table><tr id="trSup3" runat="server"><td></td></tr></table>
<asp:Label ID="lbl3rdSup" runat="server" />
<asp:DropDownList ID="ddlSup3" runat="server" />
<table><tr id="trSup4" runat="server"><td></td></tr></table>
<asp:Label ID="lbl4thSup" runat="server" />
<asp:DropDownList ID="ddlSup4" runat="server" />
<table><tr id="trSup5" runat="server"><td></td></tr></table>
<asp:Label ID="lbl5thSup" runat="server" />
<asp:DropDownList ID="ddlSup5" runat="server" />
<table><tr id="trLink" runat="server"><td></td></tr></table>
<asp:Label ID="lblLink" runat="server" />
<a id="aLink" runat="server">Link</a>
<table><tr id="trConvertNPL" runat="server"><td></td></tr></table>
<asp:Label ID="lblConvertNPL" runat="server" />
<asp:RadioButton ID="rbConvertNPL1" runat="server" />
<asp:RadioButton ID="rbConvertNPL2" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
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
<table><tr id="trTravel" runat="server"><td></td></tr></table>
<asp:DataGrid ID="DataGrid1" runat="server" />
<table><tr id="trTravel2" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtTravelDestination" runat="server" />
<asp:TextBox ID="txtTravelReason" runat="server" />
<asp:TextBox ID="txtTravelDeparture" runat="server" />
<asp:TextBox ID="txtTravelReturn" runat="server" />
<asp:DropDownList ID="ddlTravelClass" runat="server" />
<asp:TextBox ID="txtTravelRoute" runat="server" />
<asp:TextBox ID="txtTravelTransport" runat="server" />
<asp:TextBox ID="txtTravelTicket" runat="server" />
<asp:DropDownList ID="ddlFlightInsurance" runat="server" />
<asp:DropDownList ID="ddlCarTransfer" runat="server" />
<asp:TextBox ID="txtOtherService" runat="server" />
<asp:TextBox ID="txtHotelInfo" runat="server" />
<asp:TextBox ID="txtAdvanceCash" runat="server" />
<asp:TextBox ID="txtTravelRemark" runat="server" />
<table id="Table2" runat="server"></table>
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
<asp:Button ID="btnCancel2" runat="server" Text="Cancel2" OnClick="btnCancel2_Click" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Label3" runat="server" />
<table id="Table3" runat="server"></table>
<asp:Label ID="lblThirdPage1" runat="server" />
<asp:Label ID="lblThirdPage2" runat="server" />
<asp:Label ID="lblThirdPage3" runat="server" />
<asp:Label ID="lblThirdPage4" runat="server" />
<asp:Button ID="btnAcknowledge" runat="server" Text="Acknowledge" OnClick="btnAcknowledge_Click" />
<asp:Button ID="btnCancel3" runat="server" Text="Cancel3" OnClick="btnCancel3_Click" />
<input type="hidden" id="hidPrompt" runat="server" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Panel ID="pnlEmpSearch" runat="server" />
<asp:Label ID="lblSerachTitle1" runat="server" />
<div id="ifrmEmpSearch" runat="server"></div>
<asp:Label ID="Label2" runat="server" />
<asp:ImageButton ID="imgClose" runat="server" />
<asp:Label ID="lblCurMonthHead" runat="server" />
<asp:GridView ID="gvCurMonth" runat="server" />
<asp:Label ID="lblServiceYearHead" runat="server" />
<asp:GridView ID="gvServiceYear" runat="server" />
<asp:Label ID="lblCurMonthBal" runat="server" />
<asp:Label ID="lblServiceYearBal" runat="server" />
</form>
</body>
</html>
