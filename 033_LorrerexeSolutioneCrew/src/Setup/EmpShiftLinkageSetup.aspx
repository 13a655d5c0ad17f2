<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.Setup.ShiftLinkageSetup" %>
<%@ Register TagPrefix="eo" Namespace="EO.Web" Assembly="EO.Web" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectDropDownList" Src="~/Controls/MultiSelectDropDownList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>Shift Linkage</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" Style="display:none"><asp:Image ID="imgLoading" runat="server" /><asp:Label ID="Label1" runat="server" Text="Loading..." /></asp:Panel>
<lx:AjaxModelPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Panel ID="pnlEmpSearch" runat="server"><asp:Label ID="lblSerachTitle1" runat="server" Text="Crew Search" />
<iframe id="ifrmEmpSearch" runat="server" src="../Tool/CrewSearch.aspx?mode=all&amp;call_control_name=elEmpFilter"></iframe></asp:Panel>
<lx:WebDateChooser ID="wdcStartDate" runat="server" Style="display:none" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" Style="display:none" />
<asp:Label ID="lblYear" runat="server" Text="Year" />
<asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblPosition" runat="server" Text="Position" />
<asp:DropDownList ID="ddlPositionFilter" runat="server" />
<asp:Label ID="lblRig" runat="server" Text="Rig" />
<asp:DropDownList ID="ddlRigFilter" runat="server" />
<asp:Label ID="lblShift" runat="server" Text="Shift" />
<uc:MultiSelectDropDownList ID="mddlShift" runat="server" />
<asp:Label ID="lblCrewGroup" runat="server" Text="Crew Group" />
<uc:MultiSelectDropDownList ID="mddlCrewGroup" runat="server" />
<asp:Label ID="lblCrewNo" runat="server" Text="Crew No" />
<uc:EmployeeList ID="elEmpFilter" runat="server" />
<asp:ImageButton ID="ibtnEmpFilterSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:ImageButton ID="ibtnClearEmpFilter" runat="server" ImageUrl="~/img/clear.gif" AlternateText="Clear" ToolTip="Clear" />
<asp:HiddenField ID="hidEmpNoCtrl" runat="server" />
<asp:HiddenField ID="hidEmpNameCtrl" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:HiddenField ID="hidStartDate" runat="server" />
<asp:HiddenField ID="hidEndDate" runat="server" />
<eo:ProgressBar ID="prgbarMain" runat="server" StartTaskButton="btnPopulate" OnRunTask="prgbarMain_RunTask" />
<asp:ImageButton ID="imgbtnEdit" runat="server" ImageUrl="~/img/edit.gif" AlternateText="Edit" ToolTip="Edit" Style="display:none" />
<asp:ImageButton ID="imgbtnSave" runat="server" ImageUrl="~/img/save.gif" AlternateText="Save" ToolTip="Save" Style="display:none" />
<asp:ImageButton ID="imgbtnCancel" runat="server" ImageUrl="~/img/cancel.gif" AlternateText="Cancel" ToolTip="Cancel" Style="display:none" />
<asp:DropDownList ID="ddlOccupations" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlCrews" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlShifts" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlRigs" runat="server" Style="display:none" />
<asp:HiddenField ID="hidMainRigDescCtrName" runat="server" />
<asp:HiddenField ID="hidMainShiftDescCtrName" runat="server" />
<asp:HiddenField ID="hidMainCrewGroupDescCtrName" runat="server" />
<asp:HiddenField ID="hidMainRigCodeCtrName" runat="server" />
<asp:HiddenField ID="hidMainShiftCodeCtrName" runat="server" />
<asp:HiddenField ID="hidMainCrewGroupCodeCtrName" runat="server" />
<asp:HiddenField ID="hidChangeAll" runat="server" />
<div id="divStatus" runat="server"></div>
<asp:GridView ID="gvShiftLinkage" runat="server" AutoGenerateColumns="false" OnRowEditing="gvShiftLinkage_RowEditing" OnRowCancelingEdit="gvShiftLinkage_RowCancelingEdit" OnRowCommand="gvShiftLinkage_RowCommand">
<Columns>
<asp:ButtonField ButtonType="Image" CommandName="Edit" Text="Edit" ImageUrl="~/img/edit.gif" />
<asp:ButtonField ButtonType="Image" CommandName="Cancel" Text="Cancel" ImageUrl="~/img/cancel.gif" />
<asp:TemplateField HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidID" runat="server" Value='<%# Eval("SHF_LINKAGE_ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Days (Total / Generated)"><ItemTemplate><asp:Label ID="lblTotalDays" runat="server" /> / <asp:Label ID="lblTotalGeneratedDays" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Progress"><ItemTemplate><eo:ProgressBar ID="pgbar" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew No"><ItemTemplate><asp:HiddenField ID="hidMode" runat="server" Value='0' /><asp:Label ID="lblCrewNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew Name"><ItemTemplate><asp:Label ID="lblCrewName" runat="server" Text='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Position"><ItemTemplate><%# Eval("OCCUPATION_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rig"><HeaderTemplate>Rig<asp:TextBox ID="txtMainRigDesc" runat="server" /><asp:HiddenField ID="hidMainRigCode" runat="server" /></HeaderTemplate><ItemTemplate><asp:Label ID="lblRigDesc" runat="server" Text='<%# Eval("RIG_DESC") %>' /><asp:TextBox ID="txtRigDesc" runat="server" onchange="document.getElementById(this.id.replace('txtRigDesc', 'hidRigCode')).value = this.value;" /><asp:HiddenField ID="hidOriRigCode" runat="server" Value='<%# Eval("RIG_CODE") %>' /><asp:HiddenField ID="hidRigCode" runat="server" Value='<%# Eval("RIG_CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><HeaderTemplate>Shift<asp:TextBox ID="txtMainShiftDesc" runat="server" /><asp:HiddenField ID="hidMainShiftCode" runat="server" /></HeaderTemplate><ItemTemplate><asp:Label ID="lblShiftDesc" runat="server" Text='<%# Eval("SHIFT_DESC") %>' /><asp:TextBox ID="txtShiftDesc" runat="server" onchange="document.getElementById(this.id.replace('txtShiftDesc', 'hidShiftCode')).value = this.value;" /><asp:HiddenField ID="hidOriShiftCode" runat="server" Value='<%# Eval("SHIFT_CODE") %>' /><asp:HiddenField ID="hidShiftCode" runat="server" Value='<%# Eval("SHIFT_CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew Group"><HeaderTemplate>Crew Group<asp:TextBox ID="txtMainCrewGroupDesc" runat="server" /><asp:HiddenField ID="hidMainCrewGroupCode" runat="server" /></HeaderTemplate><ItemTemplate><asp:Label ID="lblCrewGroupDesc" runat="server" Text='<%# Eval("CREW_GROUP_DESC") %>' /><asp:TextBox ID="txtCrewGroupDesc" runat="server" onchange="document.getElementById(this.id.replace('txtCrewGroupDesc', 'hidCrewGroupCode')).value = this.value;" /><asp:HiddenField ID="hidOriCrewGroup" runat="server" Value='<%# Eval("CREW_GROUP") %>' /><asp:HiddenField ID="hidCrewGroupCode" runat="server" Value='<%# Eval("CREW_GROUP") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="From Date"><HeaderTemplate>From Date<asp:Button ID="btnFromDateCopy" runat="server" Text="Copy All" /><lx:WebDateChooser ID="wdcMainFromDate" runat="server" /></HeaderTemplate><ItemTemplate><lx:WebDateChooser ID="wdcFromDate" runat="server" Value='<%# Eval("START_DATE") %>' /><asp:HiddenField ID="hidFromDate" runat="server" Value='<%# Eval("START_DATE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To Date"><HeaderTemplate>To Date<asp:Button ID="btnToDateCopy" runat="server" Text="Copy All" /><lx:WebDateChooser ID="wdcMainToDate" runat="server" /></HeaderTemplate><ItemTemplate><lx:WebDateChooser ID="wdcToDate" runat="server" Value='<%# Eval("END_DATE") %>' /><asp:HiddenField ID="hidToDate" runat="server" Value='<%# Eval("END_DATE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Work Pattern"><ItemTemplate><asp:LinkButton ID="lbtnDetailInfo" runat="server" Text="Details" CommandName="WorkPattern" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Backup"><ItemTemplate><asp:LinkButton ID="lbtnBackupInfo" runat="server" Text="Backup" CommandName="BackupInfo" CommandArgument='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:CheckBox ID="chkReplaceOldRecords" runat="server" Text="Replace Old Records" />
<asp:Button ID="btnPopulate" runat="server" Text="Populate" />
<asp:Button ID="btnClearEntries" runat="server" Text="Clear Entries" OnClick="btnClearEntries_Click" />
<asp:Button ID="btnStopPopulate" runat="server" Text="Stop" />
<asp:Button ID="btnSaveAll" runat="server" Text="Save All" OnClick="btnSaveAll_Click" />
</form>
</body>
</html>
