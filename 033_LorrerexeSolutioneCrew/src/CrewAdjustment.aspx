<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.CrewAdjustment" %>
<%@ Register TagPrefix="ec" TagName="CrewList" Src="~/eCrew/UserControl/CrewList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectDropDownList" Src="~/Controls/MultiSelectDropDownList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title>Crew Adjustment</title>
<%-- eCrewHideControl: the class CrewAdjustment.BindData.aspx.cs gives the row fields and buttons that the adjustment shown does not use. --%>
<style type="text/css">.eCrewHideControl { display: none; }</style></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
<script type="text/javascript">
    // A row's (or the header's) replacement search button (CrewAdjustment.BindData.aspx.cs): CallCrewPopUp(2, crew field, more
    // query) loads the crew search pane in replacement mode for that field; showPopupViaClient (its click handler) keeps
    // the button from posting the page; ClearValue empties a field (the clear button).
    function CallCrewPopUp(type, ctl, more) { document.getElementById('ifrmCrewSearch').src = 'Tool/CrewSearch.aspx?mode=' + (type == 2 ? 'replacement' : 'all') + '&call_control_name=' + ctl + more; }
    function showPopupViaClient(e) { e.preventDefault(); }
    function ClearValue(id) { document.getElementById(id).value = ''; }
    // A detail status picked in a row: the overtime one (hidOvertimeCode) sets that row's OT/UT fields to overtime.
    function CopyOTUTFromDetail(code, desc, hid, txt) {
        if (code == document.getElementById('hidOvertimeCode').value) { document.getElementById(hid).value = code; document.getElementById(txt).value = desc; }
    }
    // The header's Copy All buttons: the header field's value goes into that column's field (in a row's control: part)
    // of every row of the grid.
    function CopyToRows(grid, from, field, part) {
        var v = document.getElementById(from).value;
        $('#' + grid + ' [id*="_' + field + '_"]' + (part ? '[id*="_' + part + '_"]' : '')).each(function () { if (!this.disabled && !this.readOnly) this.value = v; });
        return false;
    }
    function CopyMainRemarkToAll(grid, txt) { return CopyToRows(grid, txt, 'txtRemark'); }
    function CopyMainActualStatusToAll(grid, txt, hid) { CopyToRows(grid, hid, 'txtActualStatusSubCode'); return CopyToRows(grid, txt, 'txtActualStatusSubDesc'); }
    function CopyMainDetailStatusToAll(grid, txt, hid) { CopyToRows(grid, hid, 'txtDetailStatusSubCode'); return CopyToRows(grid, txt, 'txtDetailStatusSubDesc'); }
    function CopyMainIsOTUTToAll(grid, txt, hid) { CopyToRows(grid, hid, 'hidIsOTUTSubCode'); return CopyToRows(grid, txt, 'txtIsOTUTSubDesc'); }
    function CopyMainelReplacedCrewToAll(grid, code, name) { CopyToRows(grid, code, 'elReplaceCrew', 'txtCode'); return CopyToRows(grid, name, 'elReplaceCrew', 'txtValue'); }
    function CopyMainRigToAll(grid, txt, hid) { CopyToRows(grid, hid, 'hidRigCode'); return CopyToRows(grid, txt, 'txtRigDesc'); }
    function CopyMainShiftToAll(grid, txt, hid) { CopyToRows(grid, hid, 'hidShiftCode'); return CopyToRows(grid, txt, 'txtShiftDesc'); }
    function CopyMainCrewGroupToAll(grid, txt, hid) { CopyToRows(grid, hid, 'hidCrewGroupCode'); return CopyToRows(grid, txt, 'txtCrewGroupDesc'); }
</script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:HiddenField ID="hidOriRowBg" runat="server" />
<asp:DropDownList ID="ddlPureWorkCodes" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlPureDetailCodes" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlPureIsOTUTCodes" runat="server" Style="display:none" />
<asp:HiddenField ID="hidIsPostBack" runat="server" />
<asp:HiddenField ID="hidOvertimeDesc" runat="server" />
<asp:HiddenField ID="hidOvertimeCode" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" Style="display:none"><asp:Image ID="imgLoading" runat="server" /><asp:Label ID="Label1" runat="server" Text="Loading..." /></asp:Panel>
<lx:AjaxModelPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlCrewSearch" />
<asp:Panel ID="pnlCrewSearch" runat="server"><asp:Label ID="lblSerachTitle1" runat="server" Text="Crew Search" />
<iframe id="ifrmCrewSearch" runat="server" src="Tool/CrewSearch.aspx?mode=all&amp;call_control_name=elCrew"></iframe></asp:Panel>
<asp:Label ID="lblFromToDate" runat="server" Text="Date (From / To)" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:HiddenField ID="hidOriStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:HiddenField ID="hidOriEndDate" runat="server" />
<asp:Label ID="lblPlanStatus" runat="server" Text="Plan Status" />
<asp:DropDownList ID="ddlPlanStatus" runat="server" />
<asp:Label ID="lblActualStatus" runat="server" Text="Actual Status" />
<asp:DropDownList ID="ddlActualStatus" runat="server" />
<asp:Label ID="lblDetailStatus" runat="server" Text="Detail Status" />
<asp:DropDownList ID="ddlDetailStatus" runat="server" />
<asp:Label ID="lblDayOfWeek" runat="server" Text="Day of Week" />
<asp:DropDownList ID="ddlDayOfWeek" runat="server" OnSelectedIndexChanged="ddlDayOfWeek_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblTransferOptions" runat="server" Text="Adjustment" />
<asp:RadioButtonList ID="rbtnlTransferOptions" runat="server" OnSelectedIndexChanged="rbtnlTransferOptions_SelectedIndexChanged" AutoPostBack="true" />
<fieldset id="fsMultiFilter" runat="server"></fieldset>
<asp:RadioButton ID="rbtnMultiFilters" runat="server" GroupName="filter" Text="Multi Filter" />
<asp:Label ID="lblRig" runat="server" Text="Rig" />
<asp:DropDownList ID="ddlRig" runat="server" />
<asp:DropDownList ID="ddlAllRigs" runat="server" Style="display:none" />
<asp:Label ID="lblShift" runat="server" Text="Shift" />
<asp:DropDownList ID="ddlAllShift" runat="server" Style="display:none" />
<uc:MultiSelectDropDownList ID="mddlShift" runat="server" />
<asp:Label ID="lblCrewGroup" runat="server" Text="Crew Group" />
<asp:DropDownList ID="ddlAllCrewGroup" runat="server" Style="display:none" />
<uc:MultiSelectDropDownList ID="mddlCrewGroup" runat="server" />
<fieldset id="fsEmpFilter" runat="server"></fieldset>
<asp:RadioButton ID="rbtnEmpFilter" runat="server" GroupName="filter" Checked="true" Text="Crew Filter" />
<asp:Label ID="lblCrew" runat="server" Text="Crew" />
<ec:CrewList ID="elCrew" runat="server" />
<asp:ImageButton ID="ibtnCrewSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<table><tr id="trGridView" runat="server"><td></td></tr></table>
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Button ID="btnTrainingEntry" runat="server" Text="Training Entry" OnClick="btnTrainingEntry_Click" />
<asp:Button ID="btnSaveAll0" runat="server" Text="Save All" OnClick="btnSaveAll_Click" />
<asp:Button ID="btnSubmitAll0" runat="server" Text="Submit" />
<asp:Button ID="btnBackButton" runat="server" Text="Back" OnClick="btnBackButton_Click" />
<asp:Button ID="btnReBindGVByCrew" runat="server" Text="ReBindGVByCrew" OnClick="btnReBindGVByCrew_Click" Style="display:none" />
<div id="dvGridView" runat="server"></div>
<asp:GridView ID="gvCrewAdj" runat="server" AutoGenerateColumns="false" OnRowCommand="gvCrewAdj_RowCommand" OnRowEditing="gvCrewAdj_RowEditing">
<Columns>
<asp:TemplateField HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSub" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Save"><ItemTemplate><asp:ImageButton ID="imgbtnSave" runat="server" ImageUrl="~/img/save.gif" AlternateText="Save" ToolTip="Save" CommandName="Save" CommandArgument='<%# Container.DataItemIndex %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="No"><ItemTemplate><%# Container.DataItemIndex + 1 %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew No"><ItemTemplate><asp:Label ID="lblCrewNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew Name"><ItemTemplate><asp:Label ID="lblCrewName" runat="server" Text='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Occupation"><ItemTemplate><%# Eval("OCCUPATION_CODE") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Label ID="lblDate" runat="server" Text='<%# Eval("DATE", "{0:yyyy-MM-dd}") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Plan Status"><ItemTemplate><asp:TextBox ID="txtPlanStatus" runat="server" Text='<%# Eval("PLAN_STATUS") %>' Style="display:none" /><asp:Label ID="lblPlanStatus" runat="server" Text='<%# Eval("PLAN_STATUS") %>' /><div id="divTrfOriPlanStatus" runat="server" Visible="false"><asp:Label ID="lblTrfOriPlanStatus" runat="server" /></div><table><tr id="trTrfPlanStatus" runat="server" Visible="false"><td><asp:Label ID="lblTrfPlanStatus" runat="server" /></td></tr></table><div id="divOriPlanStatus" runat="server"></div></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Actual Status"><HeaderTemplate>Actual Status<table><tr id="trActualStatusCopyAll" runat="server" Visible="false"><td><asp:TextBox ID="txtActualStatusHeader" runat="server" /><asp:HiddenField ID="hidActualStatusCodeHeader" runat="server" /><asp:Button ID="btnActualStatusCopyAll" runat="server" Text="Copy All" /></td></tr></table></HeaderTemplate><ItemTemplate><asp:TextBox ID="txtActualStatusSubCode" runat="server" Text='<%# Eval("ACTUAL_STATUS") %>' Style="display:none" /><asp:TextBox ID="txtActualStatusSubDesc" runat="server" /><asp:TextBox ID="txtOriActualStatusSubCode" runat="server" Text='<%# Eval("ACTUAL_STATUS") %>' Style="display:none" /><asp:HiddenField ID="hidTrfOriActualStatusCode" runat="server" /><table><tr id="trTrfActualStatus" runat="server" Visible="false"><td><asp:HiddenField ID="hidTrfActualStatusCode" runat="server" /><asp:TextBox ID="txtTrfActualStatusDesc" runat="server" /></td></tr></table><div id="divTrfActualStatusDesc" runat="server" Visible="false"><asp:Label ID="lblTrfActualStatusDesc" runat="server" /></div><div id="divActualStatusDesc" runat="server"></div></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Detail Status"><HeaderTemplate>Detail Status<table><tr id="trDetailStatusCopyAll" runat="server" Visible="false"><td><asp:TextBox ID="txtDetailStatusHeader" runat="server" /><asp:HiddenField ID="hidDetailStatusCodeHeader" runat="server" /><asp:Button ID="btnDetailStatusCopyAll" runat="server" Text="Copy All" /></td></tr></table></HeaderTemplate><ItemTemplate><asp:TextBox ID="txtDetailStatusSubCode" runat="server" Text='<%# Eval("DETAILS_STATUS") %>' Style="display:none" /><asp:TextBox ID="txtDetailStatusSubDesc" runat="server" /><asp:TextBox ID="txtOriDetailStatusSubCode" runat="server" Text='<%# Eval("DETAILS_STATUS") %>' Style="display:none" /><table><tr id="trTrfDetailStatus" runat="server" Visible="false"><td><asp:TextBox ID="txtTrfDetailStatusDesc" runat="server" /><asp:HiddenField ID="hidTrfDetailStatusCode" runat="server" /></td></tr></table><div id="divTrfDetailStatusDesc" runat="server" Visible="false"><asp:Label ID="lblTrfDetailStatusDesc" runat="server" /></div><div id="divDetailStatusDesc" runat="server"></div></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="OT / UT"><HeaderTemplate>OT / UT<table><tr id="trIsOTUTCopyAll" runat="server" Visible="false"><td><asp:TextBox ID="txtIsOTUTHeader" runat="server" /><asp:HiddenField ID="hidIsOTUTCodeHeader" runat="server" /><asp:Button ID="btnIsOTUTCopyAll" runat="server" Text="Copy All" /></td></tr></table></HeaderTemplate><ItemTemplate><asp:TextBox ID="txtIsOTUTSubDesc" runat="server" /><asp:HiddenField ID="hidIsOTUTSubCode" runat="server" Value='<%# Eval("IS_OT_UT") %>' /><asp:HiddenField ID="hidOriIsOTUTSubCode" runat="server" Value='<%# Eval("IS_OT_UT") %>' /><table><tr id="trTrfIsOTUT" runat="server" Visible="false"><td><asp:TextBox ID="txtTrfIsOTUT" runat="server" /><asp:HiddenField ID="hidTrfIsOTUT" runat="server" /></td></tr></table><div id="divTrfIsOTUTSubDec" runat="server" Visible="false"><asp:Label ID="lblTrfIsOTUISubDesc" runat="server" /></div><div id="divIsOTUTSubDec" runat="server"></div></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Replacement"><HeaderTemplate>Replacement<table><tr id="trReplaceCrewHeader" runat="server" Visible="false"><td><ec:CrewList ID="elReplaceCrewHeader" runat="server" /><asp:ImageButton ID="ibtnReplaceCrewSearchHearder" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" /><asp:Button ID="btnReplacedEmpCopyAll" runat="server" Text="Copy All" /></td></tr></table></HeaderTemplate><ItemTemplate><ec:CrewList ID="elReplaceCrew" runat="server" /><asp:TextBox ID="txtReplacedCrewNo" runat="server" Text='<%# Eval("REF_EMP_NO") %>' Style="display:none" /><asp:HiddenField ID="hidReplacedForCrewNo" runat="server" Value='<%# Eval("REF2_EMP_NO") %>' /><asp:HiddenField ID="hidOriRefEmpNo" runat="server" Value='<%# Eval("REF_EMP_NO") %>' /><asp:ImageButton ID="ibtnReplaceCrewSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" /><asp:ImageButton ID="ibtnClear" runat="server" ImageUrl="~/img/clear.gif" AlternateText="Clear" ToolTip="Clear" /><asp:TextBox ID="txtReplacedCrewName" runat="server" Text='<%# Eval("REPLACED_NAME") %>' Style="display:none" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Remark"><HeaderTemplate>Remark<table><tr id="trRemarkCopyAll" runat="server" Visible="false"><td><asp:Button ID="btnMainRemarkCopyAll" runat="server" Text="Copy All" /><asp:TextBox ID="txtMainRemark" runat="server" /></td></tr></table></HeaderTemplate><ItemTemplate><asp:TextBox ID="txtRemark" runat="server" Text='<%# Eval("REMARK") %>' /><table><tr id="trTrfRemark" runat="server" Visible="false"><td><asp:TextBox ID="txtTrfRemark" runat="server" /></td></tr></table><div id="divTrfRemark" runat="server" Visible="false"><asp:TextBox ID="txtLblTrfRemark" runat="server" /></div><div id="divRemark" runat="server"></div></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rig"><HeaderTemplate>Rig<table><tr id="trRig" runat="server" Visible="false"><td><asp:TextBox ID="txtMainRigDescHeader" runat="server" /><asp:HiddenField ID="hidMainRigCodeHeader" runat="server" /><asp:Button ID="btnMainRigCopyAll" runat="server" Text="Copy All" /></td></tr></table></HeaderTemplate><ItemTemplate><asp:HiddenField ID="hidOriRigCode" runat="server" Value='<%# Eval("RIG_CODE") %>' /><asp:HiddenField ID="hidRigCode" runat="server" Value='<%# Eval("RIG_CODE") %>' /><asp:TextBox ID="txtRigDesc" runat="server" /><asp:HiddenField ID="hidTransferredRigCode" runat="server" /><asp:HiddenField ID="hidOriTrfRigCode" runat="server" /><asp:Label ID="lblRigDesc" runat="server" Text='<%# Eval("RIG_CODE") %>' /><table><tr id="trTransferredRigInfo" runat="server" Visible="false"><td><asp:Label ID="lblTransferredRigDesc" runat="server" /></td></tr></table></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><HeaderTemplate>Shift<table><tr id="trShift" runat="server" Visible="false"><td><asp:TextBox ID="txtMainShiftDescHeader" runat="server" /><asp:HiddenField ID="hidMainShiftCodeHeader" runat="server" /><asp:Button ID="btnMainShiftCopyAll" runat="server" Text="Copy All" /></td></tr></table></HeaderTemplate><ItemTemplate><asp:HiddenField ID="hidOriShiftCode" runat="server" Value='<%# Eval("SHIFT_CODE") %>' /><asp:HiddenField ID="hidShiftCode" runat="server" Value='<%# Eval("SHIFT_CODE") %>' /><asp:TextBox ID="txtShiftDesc" runat="server" /><asp:HiddenField ID="hidTransferredShiftCode" runat="server" /><asp:Label ID="lblShiftDesc" runat="server" Text='<%# Eval("SHIFT_CODE") %>' /><table><tr id="trTransferredShiftInfo" runat="server" Visible="false"><td><asp:Label ID="lblTransferredShiftDesc" runat="server" /></td></tr></table></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew Group"><HeaderTemplate>Crew Group<table><tr id="trCrewGroup" runat="server" Visible="false"><td><asp:TextBox ID="txtMainCrewGroupDescHeader" runat="server" /><asp:HiddenField ID="hidMainCrewGroupCodeHeader" runat="server" /><asp:Button ID="btnMainCrewGroupCopyAll" runat="server" Text="Copy All" /></td></tr></table></HeaderTemplate><ItemTemplate><asp:HiddenField ID="hidOriCrewGroupCode" runat="server" Value='<%# Eval("CREW_GROUP") %>' /><asp:HiddenField ID="hidCrewGroupCode" runat="server" Value='<%# Eval("CREW_GROUP") %>' /><asp:TextBox ID="txtCrewGroupDesc" runat="server" /><asp:HiddenField ID="hidTransferredCrewGroupCode" runat="server" /><asp:Label ID="lblCrewGroupDesc" runat="server" Text='<%# Eval("CREW_GROUP") %>' /><table><tr id="trTransferredCrewGroupInfo" runat="server" Visible="false"><td><asp:Label ID="lblTransferredCrewGroupDesc" runat="server" /></td></tr></table></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Approval Status"><ItemTemplate><asp:HiddenField ID="hidIsOriginalInfo" runat="server" Value='<%# Eval("IS_ORIGINAL_INFO") %>' /><asp:HiddenField ID="hidYear" runat="server" Value='<%# Eval("YEAR") %>' /><asp:HiddenField ID="hidStartDate" runat="server" Value='<%# Eval("START_DATE", "{0:yyyy-MM-dd}") %>' /><asp:HiddenField ID="hidEndDate" runat="server" Value='<%# Eval("END_DATE", "{0:yyyy-MM-dd}") %>' /><asp:HiddenField ID="hidIsRef" runat="server" Value='<%# Eval("IS_REF") %>' /><asp:HiddenField ID="hidSup1" runat="server" Value='<%# Eval("APPROVER_1") %>' /><asp:HiddenField ID="hidSup2" runat="server" Value='<%# Eval("APPROVER_2") %>' /><asp:HiddenField ID="hidSup3" runat="server" Value='<%# Eval("APPROVER_3") %>' /><asp:HiddenField ID="hidIsApproved" runat="server" Value='<%# Eval("IS_APPROVED") %>' /><asp:HiddenField ID="hidTranSup1" runat="server" /><asp:HiddenField ID="hidTranSup2" runat="server" /><asp:HiddenField ID="hidTranSup3" runat="server" /><asp:HiddenField ID="hidWeekStartDate" runat="server" Value='<%# Eval("WEEK_START_DATE", "{0:yyyy-MM-dd}") %>' /><asp:HiddenField ID="hidWeekEndDate" runat="server" Value='<%# Eval("WEEK_END_DATE", "{0:yyyy-MM-dd}") %>' /><asp:HiddenField ID="hidDayOfWeek" runat="server" Value='<%# Eval("DAY_OF_WEEK") %>' /><asp:HiddenField ID="hidIsSup1Approved" runat="server" Value='<%# Eval("APPROVE_BY_LVL1") %>' /><asp:HiddenField ID="hidIsSup2Approved" runat="server" Value='<%# Eval("APPROVE_BY_LVL2") %>' /><asp:HiddenField ID="hidIsSup3Approved" runat="server" Value='<%# Eval("APPROVE_BY_LVL3") %>' /><asp:Label ID="lblApprovalStatus" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<table><tr id="trPaging" runat="server"><td>
<asp:Label ID="lblTotal" runat="server" />
<asp:Label ID="valRecordMsg" runat="server" />
<asp:Label ID="lblPageSize" runat="server" Text="Page Size" />
<asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>100</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>10</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnFirst" runat="server" Text="First" OnClick="btnFirst_Click" />
<asp:Button ID="btnPrevious" runat="server" Text="Previous" OnClick="btnPrevious_Click" />
<asp:Label ID="lblPage" runat="server" Text="Page" />
<asp:DropDownList ID="ddlPageIndex" runat="server" OnSelectedIndexChanged="ddlPageIndex_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblOf" runat="server" Text="of" />
<asp:Label ID="valPageCount" runat="server" />
<asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" />
<asp:Button ID="btnLast" runat="server" Text="Last" OnClick="btnLast_Click" /></td></tr></table>
<asp:Button ID="btnSaveAll1" runat="server" Text="Save All" OnClick="btnSaveAll_Click" />
<asp:Button ID="btnSubmitAll1" runat="server" Text="Submit" />
</form>
</body>
</html>
