<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveCodeSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ClientScript.GetWebResourceUrl(typeof(Lorrerex.Web.Controls.CustomDataGrid), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ClientScript.GetWebResourceUrl(typeof(Lorrerex.Web.Controls.CustomDataGrid), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.css") %>" />
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' AutoGenerateColumns="false"><Columns>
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
<asp:TemplateColumn HeaderText="Attachment Mandatory"><ItemTemplate><asp:TextBox ID="txtAttachMand" runat="server" Text='<%# Eval("ATTACH_MAND") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="No Alert"><ItemTemplate><asp:CheckBox ID="chkNoAlert" runat="server" /><asp:Label ID="lblNoAlert" runat="server" Visible="false" Text='<%# Eval("NO_ALERT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Leave"><ItemTemplate><asp:CheckBox ID="chkChildLeave" runat="server" /><asp:Label ID="lblChildLeave" runat="server" Visible="false" Text='<%# Eval("CHILD_LEAVE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Select"><ItemTemplate><asp:CheckBox ID="chkChildSelect" runat="server" /><asp:Label ID="lblChildSelect" runat="server" Visible="false" Text='<%# Eval("CHILD_SELECT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Age (years)"><ItemTemplate><asp:TextBox ID="txtChildYear" runat="server" Text='<%# Eval("CHILD_YEAR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Max No"><ItemTemplate><asp:TextBox ID="txtChildMaxNo" runat="server" Text='<%# Eval("CHILD_MAX_NO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Max"><ItemTemplate><asp:TextBox ID="txtChildMax" runat="server" Text='<%# Eval("CHILD_MAX") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Nationality"><ItemTemplate><asp:TextBox ID="txtChildNationality" runat="server" Text='<%# Eval("CHILD_NATIONALITY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Age Method"><ItemTemplate><asp:DropDownList ID="ddlChildAgeMeth" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem></asp:DropDownList><asp:Label ID="lblChildAgeMeth" runat="server" Visible="false" Text='<%# Eval("CHILD_AGE_METH") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Consume Entitlement"><ItemTemplate><asp:TextBox ID="txtConsumeEnt" runat="server" Text='<%# Eval("CONSUME_ENT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="CC Employee"><ItemTemplate><asp:TextBox ID="txtCcEmp" runat="server" Text='<%# Eval("CCEMP") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="HR Approval"><ItemTemplate><asp:CheckBox ID="chkHRAppr" runat="server" /><asp:Label ID="lblHRAppr" runat="server" Visible="false" Text='<%# Eval("HR_APPR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="HR Employee"><ItemTemplate><asp:TextBox ID="txtHrApp" runat="server" Text='<%# Eval("HR_EMP_NO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="N3 Claim"><ItemTemplate><asp:CheckBox ID="chkN3Claim" runat="server" /><asp:Label ID="lblN3Claim" runat="server" Visible="false" Text='<%# Eval("N3CLAIM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supporting Document 2" Visible="false"><ItemTemplate><asp:CheckBox ID="chkSupportDoc" runat="server" /><asp:Label ID="lblSupportDoc" runat="server" Visible="false" Text='<%# Eval("SUPPDOC2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Job Sync" Visible="false"><ItemTemplate><asp:CheckBox ID="chkJobSync" runat="server" /><asp:Label ID="lblJobSync" runat="server" Visible="false" Text='<%# Eval("JOB_SYNC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Job No" Visible="false"><ItemTemplate><asp:TextBox ID="txtJobNo" runat="server" Text='<%# Eval("JOBNO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Job Site" Visible="false"><ItemTemplate><asp:TextBox ID="txtJobSite" runat="server" Text='<%# Eval("JOBSITE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Method" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlMethod" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="C">Calendar days</asp:ListItem><asp:ListItem Value="W">Working days</asp:ListItem><asp:ListItem Value="H">Hours</asp:ListItem></asp:DropDownList><asp:Label ID="lblMethod" runat="server" Visible="false" Text='<%# Eval("METHOD") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Saturday Full" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlSatFull" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList><asp:Label ID="lblSatFull" runat="server" Visible="false" Text='<%# Eval("SELECTED") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Entitled Days" Visible="false"><ItemTemplate><asp:TextBox ID="txtEntDays" runat="server" Text='<%# Eval("DAY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="B/F Method" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlBfMethod" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList><asp:Label ID="lblBfMethod" runat="server" Visible="false" Text='<%# Eval("LEAVE_IND") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Gender" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlGender" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="M">Male</asp:ListItem><asp:ListItem Value="F">Female</asp:ListItem></asp:DropDownList><asp:Label ID="lblGender" runat="server" Visible="false" Text='<%# Eval("FIL") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Leave Group" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlLvGrp" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList><asp:Label ID="lblLvGrp" runat="server" Visible="false" Text='<%# Eval("N1CLAIM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Leave Scheme" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlLvSchm" runat="server"><asp:ListItem Value=""></asp:ListItem></asp:DropDownList><asp:Label ID="lblLvSchm" runat="server" Visible="false" Text='<%# Eval("N2CLAIM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Max B/F" Visible="false"><ItemTemplate><asp:TextBox ID="txtMaxBf" runat="server" Text='<%# Eval("MAXBF") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Max Saturday Half Days" Visible="false"><ItemTemplate><asp:TextBox ID="txtMaxSatHalfDays" runat="server" Text='<%# Eval("SATNUM") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Prorate Entitlement" Visible="false"><ItemTemplate><asp:CheckBox ID="chkProEnt" runat="server" /><asp:Label ID="lblProEnt" runat="server" Visible="false" Text='<%# Eval("ISENTITLED") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Leave Method" Visible="false"><ItemTemplate><asp:TextBox ID="txtLvMethod" runat="server" Text='<%# Eval("VAR_BUDGET") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="CC Employee 2"><ItemTemplate><asp:TextBox ID="txtCcEmp2" runat="server" Text='<%# Eval("CCEMP2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Link"><ItemTemplate><asp:TextBox ID="txtLink" runat="server" Text='<%# Eval("LINK1") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Certification" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlCertAppr" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem></asp:DropDownList><asp:Label ID="lblCertAppr" runat="server" Visible="false" Text='<%# Eval("CERTAPPR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Block Leave Date"><ItemTemplate><asp:TextBox ID="txtBlockLvDate" runat="server" Text='<%# Eval("BLOCK_DATE_LEAVE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Decrease YTD"><ItemTemplate><asp:DropDownList ID="ddlDecYtd" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="D">D</asp:ListItem></asp:DropDownList><asp:Label ID="lblDecYtd" runat="server" Visible="false" Text='<%# Eval("DECYTD") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supporting Document Reminder" Visible="false"><ItemTemplate><asp:TextBox ID="txtSuppDocReminder" runat="server" Text='<%# Eval("SUPPDOC_REMINDER") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Max Days Per Application" Visible="false"><ItemTemplate><asp:TextBox ID="txtMaxDay" runat="server" Text='<%# Eval("PERCENTS") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:DropDownList ID="ddlLvCd" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlLvSchm" runat="server" Style="display:none" />
<asp:Table ID="tblLvCode" runat="server" Visible="false" />
<asp:Table ID="tblAddLvCode" runat="server" Visible="false"><asp:TableRow><asp:TableCell><asp:Label ID="lblHeader" runat="server" Text="Add Leave Code" />
<asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:TextBox ID="txtLeaveCode" runat="server" />
<asp:Button ID="btnSaveLvCode" runat="server" Text="Save" OnClick="btnSaveLvCode_Click" /></asp:TableCell></asp:TableRow></asp:Table>
<asp:Table ID="tblDelLvCode" runat="server" Visible="false"><asp:TableRow><asp:TableCell><asp:Label ID="lblHeader2" runat="server" Text="Delete Leave Code" />
<asp:Label ID="lblLeaveCode2" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" />
<asp:Button ID="btnDelLvCode" runat="server" Text="Delete" OnClick="btnDelLvCode_Click" /></asp:TableCell></asp:TableRow></asp:Table>
</form>
</body>
</html>
