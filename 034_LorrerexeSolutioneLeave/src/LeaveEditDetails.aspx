<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveEditDetails" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript">
// A day's Day and AM/PM lists (LeaveEditDetails.DayGridAndChecks.aspx.cs binds these to their changes) keep each other right: a half day
// has its AM or PM, a full day none.
function dropDownddlDayChanged(day, ampm) {
  var d = document.getElementById(day), a = document.getElementById(ampm);
  if (d.value == '0.5') { if (a.selectedIndex == 0) a.selectedIndex = 1; } else a.selectedIndex = 0;
}
function dropDownddlAMPMChanged(day, ampm) {
  var d = document.getElementById(day), a = document.getElementById(ampm);
  if (a.selectedIndex > 0) { if (d.value == '1') d.value = '0.5'; } else if (d.value == '0.5') d.value = '1';
}
</script>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<asp:TextBox ID="txtEmpNo" runat="server" />
<asp:Label ID="lblEmpName" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:TextBox ID="txtLeaveCode" runat="server" />
<asp:Label ID="lblLeaveDesc" runat="server" />
<asp:Label ID="lblStartDate" runat="server" Text="Start Date" />
<asp:TextBox ID="txtStartDate" runat="server" />
<asp:Label ID="lblEndDate" runat="server" Text="End Date" />
<asp:TextBox ID="txtEndDate" runat="server" />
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
<asp:TextBox ID="txtYtdAllocation" runat="server" />
<asp:TextBox ID="txtBfMinusTaken" runat="server" />
<asp:TextBox ID="txtBfMinusTotalTaken" runat="server" />
<asp:TextBox ID="txtBfMinusTTakenAdju" runat="server" />
<asp:TextBox ID="txtLoginPeriodBalance" runat="server" />
<asp:TextBox ID="txtTxBfMinusTotalTaken" runat="server" />
<asp:TextBox ID="txtToClear" runat="server" />
<asp:TextBox ID="txtFullBfMinusTaken" runat="server" />
<asp:TextBox ID="txtFullEmpEnt" runat="server" />
<asp:TextBox ID="txtForfeit" runat="server" />
</div>
<table><tr id="trConvertNPL" runat="server" visible="false"><td><asp:Label ID="lblConvertNPL" runat="server" />
<asp:RadioButton ID="rbConvertNPL1" runat="server" />
<asp:RadioButton ID="rbConvertNPL2" runat="server" /></td></tr></table>
<asp:DataGrid ID="DataGrid1" runat="server" Visible="false" AutoGenerateColumns="false" DataSource='<%# dataSet11.leav_trx2 %>'><Columns>
<asp:BoundColumn DataField="ID" HeaderText="ID" /><asp:BoundColumn DataField="LEAVE_CODE" HeaderText="Leave Code" /><asp:BoundColumn DataField="DATE" HeaderText="Leave Date" />
<asp:TemplateColumn HeaderText="Day"><ItemTemplate><asp:DropDownList ID="ddlDay" runat="server"><asp:ListItem>1</asp:ListItem><asp:ListItem>0.5</asp:ListItem></asp:DropDownList><asp:Label ID="valDay" runat="server" Visible="false" Text='<%# Eval("DAY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="AM/PM"><ItemTemplate><asp:DropDownList ID="ddlAMPM" runat="server"><asp:ListItem Value="" /><asp:ListItem>AM</asp:ListItem><asp:ListItem>PM</asp:ListItem></asp:DropDownList><asp:Label ID="valAMPM" runat="server" Visible="false" Text='<%# Eval("AM_PM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Hour"><ItemTemplate><asp:DropDownList ID="ddlHour" runat="server" /><asp:Label ID="valHour" runat="server" Visible="false" Text='<%# Eval("HOUR") %>' /><asp:Label ID="valShift" runat="server" Visible="false" Text='<%# Eval("SHIFT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="SHIFT" Visible="false" />
<asp:TemplateColumn Visible="false"><ItemTemplate><asp:TextBox ID="txtPeriod" runat="server" Text='<%# Eval("PERIOD") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn Visible="false"><ItemTemplate><asp:TextBox ID="txtCycle" runat="server" Text='<%# Eval("CYCLE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn Visible="false"><ItemTemplate><asp:TextBox ID="txtCLType" runat="server" Text='<%# Eval("C_L_TYPE") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></asp:DataGrid>
<asp:Button ID="btnUpdate" runat="server" Text="Update" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<div style="display:none">
<asp:Label ID="lblID" runat="server" />
<asp:Label ID="lblOID" runat="server" />
<asp:Label ID="lblChildMaxDay" runat="server" />
<asp:Label ID="lblPH" runat="server" />
<asp:Label ID="lblDecBalance" runat="server" />
<asp:Label ID="lblAdvOn" runat="server" />
<asp:Label ID="lblMethod" runat="server" />
<asp:Label ID="lblVarBudget" runat="server" />
<asp:Label ID="lblPage" runat="server" />
<asp:Label ID="lblHiredDate" runat="server" />
<asp:Label ID="lblOldScheme" runat="server" />
<asp:Label ID="lblChangeDate" runat="server" />
<asp:Label ID="lblTerminationDate" runat="server" />
<asp:Label ID="lblLeaveScheme" runat="server" />
<asp:Label ID="lblAutoApproved" runat="server" />
<asp:Label ID="lblCDOOn" runat="server" />
<asp:Label ID="lblSup1" runat="server" />
<asp:Label ID="lblSup2" runat="server" />
<asp:Label ID="lblEntpCategory1" runat="server" />
<asp:Label ID="lblEntpCategory2" runat="server" />
<asp:Label ID="lblChildNationality" runat="server" />
<asp:Label ID="lblChildYear" runat="server" />
<asp:Label ID="lblChildMaxNo" runat="server" />
<asp:Label ID="lblChildMax" runat="server" />
<asp:Label ID="lblChildLeave" runat="server" />
<asp:Label ID="lblModify" runat="server" />
<asp:Label ID="lblMate" runat="server" />
<asp:Label ID="lblHRAlert" runat="server" />
<asp:Label ID="lblConfirmationDate" runat="server" />
<asp:Label ID="lblAdvEntLv" runat="server" />
<asp:Label ID="lblDecYtd" runat="server" />
<asp:Label ID="lblEntMethod" runat="server" />
<asp:Label ID="lblMaxDayPerApp" runat="server" />
</div>
</form>
</body>
</html>
