<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveSettings" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:LinkButton ID="lbProfileSetup" runat="server" Text="Profile Setup" OnClick="lbProfileSetup_Click" />
<asp:LinkButton ID="lbAdministration" runat="server" Text="Administration" OnClick="lbAdministration_Click" />
<asp:LinkButton ID="lbAllocation" runat="server" Text="Allocation" OnClick="lbAllocation_Click" />
<table id="tbl1" runat="server"></table>
<table id="Table2" runat="server"></table>
<asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblLvSchm1" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trLeaveCode" runat="server"><td><asp:Label ID="lblLvCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLvCode" runat="server" OnSelectedIndexChanged="ddlLvCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" /></td></tr></table>
<table><tr id="trProfileSetup" runat="server"><td>
<table id="Table1" runat="server"></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="Code" DataField="CODE" />
<asp:TemplateColumn HeaderText="Description"><ItemTemplate><asp:TextBox ID="txtDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Leave Entitled"><ItemTemplate><asp:CheckBox ID="chkElvFlag" runat="server" /><asp:Label ID="lblElvFlag" runat="server" Visible="false" Text='<%# Eval("ELVFLAG") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Reference"><ItemTemplate><asp:CheckBox ID="chkRefFlag" runat="server" /><asp:Label ID="lblRefFlag" runat="server" Visible="false" Text='<%# Eval("REFFLAG") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Reason"><ItemTemplate><asp:CheckBox ID="chkReasonFlag" runat="server" /><asp:Label ID="lblReasonFlag" runat="server" Visible="false" Text='<%# Eval("REASON_FLAG") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Apply After Confirmation"><ItemTemplate><asp:CheckBox ID="chkConfirmDateApply" runat="server" /><asp:Label ID="lblConfirmDateApply" runat="server" Visible="false" Text='<%# Eval("CONFIRM_DATE_APPLY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Months After Confirmation"><ItemTemplate><asp:TextBox ID="txtConfirmApply" runat="server" Text='<%# Eval("CONFIRM_APPLY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Advanced Leave" Visible="false"><ItemTemplate><asp:TextBox ID="txtAdvancedLeave" runat="server" Text='<%# Eval("MONTH_APPLICABLE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="HR Alert"><ItemTemplate><asp:CheckBox ID="chkHRAlert" runat="server" /><asp:Label ID="lblHRAlert" runat="server" Visible="false" Text='<%# Eval("HR_ALERT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Apply In Advance (days)"><ItemTemplate><asp:TextBox ID="txtAdvOn" runat="server" Text='<%# Eval("ADV_ON") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Auto Approve"><ItemTemplate><asp:CheckBox ID="chkAutoAppr" runat="server" /><asp:Label ID="lblAutoAppr" runat="server" Visible="false" Text='<%# Eval("AUTOAPPR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Custom Flow"><ItemTemplate><asp:CheckBox ID="chkAllowCode" runat="server" /><asp:Label ID="lblAllowCode" runat="server" Visible="false" Text='<%# Eval("CUSTOM_FLOW_TYPE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Cover Duty Officer"><ItemTemplate><asp:CheckBox ID="chkCDOOn" runat="server" /><asp:Label ID="lblCDOOn" runat="server" Visible="false" Text='<%# Eval("CDOON") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Apply Within (days)"><ItemTemplate><asp:TextBox ID="txtPeriodApply" runat="server" Text='<%# Eval("PERIOD_APPLY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Prevent Apply (days)"><ItemTemplate><asp:TextBox ID="txtPreventApply" runat="server" Text='<%# Eval("PREVENT_APPLY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Urgent (days)"><ItemTemplate><asp:TextBox ID="txtUrgentDY" runat="server" Text='<%# Eval("URGENTDY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Apply Message"><ItemTemplate><asp:TextBox ID="txtApyMsg" runat="server" Text='<%# Eval("APY_MSG") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Block Leave"><ItemTemplate><asp:TextBox ID="txtBlockLvl" runat="server" Text='<%# Eval("BLOCKLVL") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Block Leave Fixed"><ItemTemplate><asp:CheckBox ID="chkBlockLvlFixed" runat="server" /><asp:Label ID="lblBlockLvlFixed" runat="server" Visible="false" Text='<%# Eval("BLOCKLVL_FIXED") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Full/Half"><ItemTemplate><asp:TextBox ID="txtFullHalf" runat="server" Text='<%# Eval("FULL_HALF") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="CC Required"><ItemTemplate><asp:CheckBox ID="chkCcRequired" runat="server" /><asp:Label ID="lblCcrequired" runat="server" Visible="false" Text='<%# Eval("CC_REQUIRED") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Nationality"><ItemTemplate><asp:TextBox ID="txtNationality" runat="server" Text='<%# Eval("NATIONALITY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Category"><ItemTemplate><asp:TextBox ID="txtCategoryCode" runat="server" Text='<%# Eval("CATEGORY_CODE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Hide AM/PM"><ItemTemplate><asp:CheckBox ID="chkHideAmPm" runat="server" /><asp:Label ID="lblHideAmPm" runat="server" Visible="false" Text='<%# Eval("HIDE_AMPM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Marital Status"><ItemTemplate><asp:TextBox ID="txtMaritalStatus" runat="server" Text='<%# Eval("MAP_REL") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supporting Document"><ItemTemplate><asp:CheckBox ID="chkSuppDoc" runat="server" /><asp:Label ID="lblSuppDoc" runat="server" Visible="false" Text='<%# Eval("SUPPDOC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="No Alert"><ItemTemplate><asp:CheckBox ID="chkNoAlert" runat="server" /><asp:Label ID="lblNoAlert" runat="server" Visible="false" Text='<%# Eval("NO_ALERT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Leave"><ItemTemplate><asp:CheckBox ID="chkChildLeave" runat="server" /><asp:Label ID="lblChildLeave" runat="server" Visible="false" Text='<%# Eval("CHILD_LEAVE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Select"><ItemTemplate><asp:CheckBox ID="chkChildSelect" runat="server" /><asp:Label ID="lblChildSelect" runat="server" Visible="false" Text='<%# Eval("CHILD_SELECT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Age (years)"><ItemTemplate><asp:TextBox ID="txtChildYear" runat="server" Text='<%# Eval("CHILD_YEAR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Max No"><ItemTemplate><asp:TextBox ID="txtChildMaxNo" runat="server" Text='<%# Eval("CHILD_MAX_NO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Nationality"><ItemTemplate><asp:TextBox ID="txtChildNationality" runat="server" Text='<%# Eval("CHILD_NATIONALITY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Age Method"><ItemTemplate><asp:DropDownList ID="cboCildAgeMeth" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem></asp:DropDownList><asp:Label ID="lblChildAgeMeth" runat="server" Visible="false" Text='<%# Eval("CHILD_AGE_METH") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Consume Entitlement"><ItemTemplate><asp:TextBox ID="txtConsumeEnt" runat="server" Text='<%# Eval("CONSUME_ENT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="CC Employee"><ItemTemplate><asp:TextBox ID="txtCcEmp" runat="server" Text='<%# Eval("CCEMP") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="HR Approval"><ItemTemplate><asp:CheckBox ID="chkHRAppr" runat="server" /><asp:Label ID="lblHRAppr" runat="server" Visible="false" Text='<%# Eval("HR_APPR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="HR Employee"><ItemTemplate><asp:TextBox ID="txtHrApp" runat="server" Text='<%# Eval("HR_EMP_NO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="N3 Claim"><ItemTemplate><asp:CheckBox ID="chkN3Claim" runat="server" /><asp:Label ID="lblN3Claim" runat="server" Visible="false" Text='<%# Eval("N3CLAIM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supporting Document 2" Visible="false"><ItemTemplate><asp:CheckBox ID="chkSupportDoc" runat="server" /><asp:Label ID="lblSupportDoc" runat="server" Visible="false" Text='<%# Eval("SUPPDOC2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Job Sync" Visible="false"><ItemTemplate><asp:CheckBox ID="chkJobSync" runat="server" /><asp:Label ID="lblJobSync" runat="server" Visible="false" Text='<%# Eval("JOB_SYNC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Job No" Visible="false"><ItemTemplate><asp:TextBox ID="txtJobNo" runat="server" Text='<%# Eval("JOBNO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Job Site" Visible="false"><ItemTemplate><asp:TextBox ID="txtJobSite" runat="server" Text='<%# Eval("JOBSITE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Method" Visible="false"><ItemTemplate><asp:DropDownList ID="cboMethod" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="C">Calendar days</asp:ListItem><asp:ListItem Value="W">Working days</asp:ListItem><asp:ListItem Value="H">Hours</asp:ListItem></asp:DropDownList><asp:Label ID="lblMethod" runat="server" Visible="false" Text='<%# Eval("METHOD") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Saturday Full" Visible="false"><ItemTemplate><asp:DropDownList ID="cboSatFull" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList><asp:Label ID="lblSatFull" runat="server" Visible="false" Text='<%# Eval("SELECTED") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Entitled Days" Visible="false"><ItemTemplate><asp:TextBox ID="txtEntDays" runat="server" Text='<%# Eval("DAY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="B/F Method" Visible="false"><ItemTemplate><asp:DropDownList ID="cboBfMethod" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList><asp:Label ID="lblBfMethod" runat="server" Visible="false" Text='<%# Eval("LEAVE_IND") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Gender" Visible="false"><ItemTemplate><asp:DropDownList ID="cboGender" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="M">Male</asp:ListItem><asp:ListItem Value="F">Female</asp:ListItem><asp:ListItem Value="B">Both</asp:ListItem></asp:DropDownList><asp:Label ID="lblGender" runat="server" Visible="false" Text='<%# Eval("FIL") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Leave Group" Visible="false"><ItemTemplate><asp:DropDownList ID="cboLvGrp" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList><asp:Label ID="lblLvGrp" runat="server" Visible="false" Text='<%# Eval("N1CLAIM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Leave Scheme" Visible="false"><ItemTemplate><asp:DropDownList ID="cboLvSchm" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList><asp:Label ID="lblLvSchm" runat="server" Visible="false" Text='<%# Eval("N2CLAIM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Max B/F" Visible="false"><ItemTemplate><asp:TextBox ID="txtMaxBf" runat="server" Text='<%# Eval("MAXBF") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Effective Days" Visible="false"><ItemTemplate><asp:TextBox ID="txtEffDays" runat="server" Text='<%# Eval("PERIOD_APPLY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Max Saturday Half Days" Visible="false"><ItemTemplate><asp:TextBox ID="txtMaxSatHalfDays" runat="server" Text='<%# Eval("SATNUM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Prorate Entitlement" Visible="false"><ItemTemplate><asp:CheckBox ID="chkProEnt" runat="server" /><asp:Label ID="lblProEnt" runat="server" Visible="false" Text='<%# Eval("ISENTITLED") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Leave Method" Visible="false"><ItemTemplate><asp:TextBox ID="txtLvMethod" runat="server" Text='<%# Eval("VAR_BUDGET") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="CC Employee 2"><ItemTemplate><asp:TextBox ID="txtCcEmp2" runat="server" Text='<%# Eval("CCEMP2") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<asp:Button ID="btnSave1" runat="server" Text="Save" OnClick="btnSave1_Click" />
<table><tr id="trCopyRemove" runat="server"><td><asp:Literal ID="litCopyRemove" runat="server" />
<asp:Label ID="lblSettingsTxt" runat="server" Text="Copy / remove the selected leave codes for:" />
<asp:RadioButton ID="selection1" runat="server" Text="All companies and schemes" />
<asp:RadioButton ID="selection2" runat="server" Text="All schemes of company" />
<asp:DropDownList ID="ddlCompany1" runat="server" />
<asp:RadioButton ID="selection3" runat="server" Text="Scheme in all companies" />
<asp:DropDownList ID="ddlScheme1" runat="server" />
<asp:RadioButton ID="selection4" runat="server" Text="Company and scheme" />
<asp:DropDownList ID="ddlCompany2" runat="server" />
<asp:DropDownList ID="ddlScheme2" runat="server" />
<asp:CheckBox ID="chkSelection" runat="server" Text="Copy all settings" />
<asp:Button ID="btnCopy1" runat="server" Text="Copy" OnClick="btnCopy1_Click" />
<asp:Button ID="btnDel1" runat="server" Text="Remove" OnClick="btnDel1_Click" /></td></tr></table>
<table><tr id="trAddDelete" runat="server"><td><asp:Literal ID="litAddDelete" runat="server" />
<asp:Label ID="lblHeader" runat="server" Text="Add Leave Code" />
<asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:TextBox ID="txtLeaveCode" runat="server" />
<asp:Label ID="lblPublishAll" runat="server" Text="Publish to All" />
<asp:CheckBox ID="chkPublish" runat="server" />
<asp:Button ID="btnSaveLvCode" runat="server" Text="Save" OnClick="btnSaveLvCode_Click" />
<asp:Table ID="tblDelLvCode" runat="server" />
<asp:Label ID="lblHeader2" runat="server" Text="Delete Leave Code" Visible="false" />
<asp:Label ID="lblLeaveCode2" runat="server" Text="Leave Code" Visible="false" />
<asp:DropDownList ID="cboLeaveCode" runat="server" Visible="false" />
<asp:Label ID="lblDelAll" runat="server" Text="Remove from All" Visible="false" />
<asp:CheckBox ID="chkRemove" runat="server" Visible="false" />
<asp:Button ID="btnDelLvCode" runat="server" Text="Delete" Visible="false" /></td></tr></table>
</td></tr></table>
<table><tr id="trAdministration" runat="server"><td>
<table id="tableAdministration" runat="server"></table>
<asp:Label ID="lblPeriod" runat="server" Text="Period" />
<asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:HiddenField ID="hidDate1" runat="server" />
<asp:Label ID="Label1" runat="server" Text="to" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:HiddenField ID="hidDate2" runat="server" />
<asp:Label ID="lblTab1" runat="server" />
<table><tr id="Tr1" runat="server"><td></td></tr></table>
<div id="tab1" runat="server"></div>
<table><tr id="Tr2" runat="server"><td></td></tr></table>
<asp:Label ID="lblProrateEnt" runat="server" Text="Prorate Entitlement" />
<asp:DropDownList ID="ddlProrateEnt" runat="server" OnSelectedIndexChanged="ddlProrateEnt_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="">- Please Select -</asp:ListItem><asp:ListItem Value="M">Service Month</asp:ListItem><asp:ListItem Value="N">Service Month - (Entitle in 1st month)</asp:ListItem><asp:ListItem Value="F">Full Entitlement</asp:ListItem><asp:ListItem Value="D">Calendar Day</asp:ListItem><asp:ListItem Value="C">Calendar Day - (Entitle in 1st month)</asp:ListItem><asp:ListItem Value="E">Calendar Day - Full</asp:ListItem><asp:ListItem Value="Y">Service Year</asp:ListItem><asp:ListItem Value="$">Service Year - (Entitle in 1st month)</asp:ListItem><asp:ListItem Value="J">Service Year - Financial</asp:ListItem><asp:ListItem Value="S">Service Year - (cut off July)</asp:ListItem><asp:ListItem Value="A">Anniversary - Full</asp:ListItem><asp:ListItem Value="B">Anniversary - 1st Prorate &amp; 2nd Full</asp:ListItem><asp:ListItem Value="Z">Anniversary</asp:ListItem><asp:ListItem Value="W">Working Day - (Entitle in 1st month)</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidProrateEnt" runat="server" />
<asp:Label ID="lblCurLv" runat="server" Text="Current Leave" />
<asp:DropDownList ID="ddlCurLv" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="A">Always round up to whole</asp:ListItem><asp:ListItem Value="Q">Round up to .25</asp:ListItem><asp:ListItem Value="K">Round to nearest half</asp:ListItem><asp:ListItem Value="G">Round to whole</asp:ListItem><asp:ListItem Value="L">Round down to half</asp:ListItem><asp:ListItem Value="X">Round up to half</asp:ListItem><asp:ListItem Value="C">Always round down</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidCurLv" runat="server" />
<asp:Label ID="lblLvCutOffDay" runat="server" Text="Leave Cut Off Day" />
<asp:TextBox ID="txtLvCutOffDay" runat="server" />
<asp:DropDownList ID="ddlCutOff" runat="server" />
<asp:HiddenField ID="hidLvCutOffDay" runat="server" />
<asp:Label ID="lblEntBy" runat="server" Text="Entitlement By" />
<asp:DropDownList ID="ddlEntBy" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="Y">Year</asp:ListItem><asp:ListItem Value="M">Month</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidEntBy" runat="server" />
<asp:Label ID="lblSatFull1" runat="server" Text="Saturday as Full Day" />
<asp:DropDownList ID="ddlSatFull" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidSatFull" runat="server" />
<asp:Label ID="lblLvBFMethod" runat="server" Text="B/F Method" />
<asp:DropDownList ID="ddlLvBFMethod" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="F">Full</asp:ListItem><asp:ListItem Value="P">Prorated</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidLvBFMethod" runat="server" />
<asp:Label ID="lblProSickLv" runat="server" />
<asp:DropDownList ID="ddlProSickLv" runat="server"><asp:ListItem Value="">- Please Select -</asp:ListItem><asp:ListItem Value="S">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem><asp:ListItem Value="H">Pro-rate Sick &amp; Hospitalisation</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidProSickLv" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
</td></tr></table>
<table><tr id="trAllocation" runat="server"><td>
<table id="tblAlloc" runat="server"></table>
<lx:CustomDataGrid ID="DataGrid2" runat="server" DataSource='<%# dataSet12.code %>' AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="From - To"><ItemTemplate><asp:TextBox ID="txtFrom" runat="server" Text='<%# Eval("FROM") %>' /> - <asp:TextBox ID="txtTo" runat="server" Text='<%# Eval("TO") %>' /><asp:HiddenField ID="txtId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Entitlement"><ItemTemplate><asp:TextBox ID="txtEnt" runat="server" Text='<%# Eval("ENTILEMENT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Current Year C/F"><ItemTemplate><asp:TextBox ID="txtCurrCF" runat="server" Text='<%# Eval("CURYR_BF") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Max B/F"><ItemTemplate><asp:TextBox ID="txtMaxBF2" runat="server" Text='<%# Eval("BF") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<asp:Button ID="btnSave2" runat="server" Text="Save" OnClick="btnSave2_Click" />
<asp:Button ID="btnAdd2" runat="server" Text="Add" OnClick="btnAdd2_Click" />
<asp:Button ID="btnDel2" runat="server" Text="Delete" OnClick="btnDel2_Click" />
</td></tr></table>
<asp:Label ID="lblScheme" runat="server" />
</form>
</body>
</html>
