<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.CrewWeeklyCalenda" %>
<%@ Register TagPrefix="ec" TagName="CrewColorLegend" Src="~/eCrew/UserControl/CrewColorLegend.ascx" %>
<%@ Register TagPrefix="ec" TagName="CrewList" Src="~/eCrew/UserControl/CrewList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectDropDownList" Src="~/Controls/MultiSelectDropDownList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title>Weekly Calendar</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript">
// Back from Crew Adjustment in the crew filter (CrewWeeklyCalenda.aspx.cs registers this call): the rig, shift and crew
// group lists are off while the crew filter is picked, and on again when the other filter is.
function SetFilterUI() {
    $(function () {
        var set = function () { $('#ddlRig, #ddlShift, #ddlCrewGroup').prop('disabled', $('#rbtnEmpFilter').prop('checked')); };
        $('#rbtnMultiFilter, #rbtnEmpFilter').click(set); set();
    });
}
</script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" Style="display:none"><asp:Image ID="imgLoading" runat="server" /><asp:Label ID="Label1" runat="server" Text="Loading..." /></asp:Panel>
<asp:HiddenField ID="hidIsPostBack" runat="server" />
<lx:AjaxModelPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlCrewSearch" />
<asp:Panel ID="pnlCrewSearch" runat="server"><asp:Label ID="lblSerachTitle1" runat="server" Text="Crew Search" />
<iframe id="ifrmCrewSearch" runat="server" src="Tool/CrewSearch.aspx?mode=all&amp;call_control_name=elCrew"></iframe></asp:Panel>
<asp:Label ID="lblDateFromTo" runat="server" Text="Date (From / To)" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:Button ID="btnYear" runat="server" Text="Year" OnClick="btnYear_Click" />
<asp:Label ID="lblDayOfWeek" runat="server" Text="Day of Week" />
<asp:DropDownList ID="ddlDayOfWeek" runat="server" OnSelectedIndexChanged="ddlDayOfWeek_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblViewCldBy" runat="server" Text="View Calendar By" />
<asp:DropDownList ID="rbtlCldView" runat="server"><asp:ListItem Value="PLAN_STATUS" Text="Plan Status" /><asp:ListItem Value="ACTUAL_STATUS" Text="Actual Status" /><asp:ListItem Value="DETAILS_STATUS" Text="Details Status" /></asp:DropDownList>
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnExportXls" runat="server" Text="Export Excel" OnClick="btnExportXls_Click" />
<fieldset id="fsMultiFilter" runat="server"></fieldset>
<asp:RadioButton ID="rbtnMultiFilter" runat="server" GroupName="filter" Checked="true" Text="Multi Filter" />
<asp:Label ID="lblRig" runat="server" Text="Rig" />
<asp:DropDownList ID="ddlRig" runat="server" />
<asp:DropDownList ID="ddlAllRig" runat="server" Style="display:none" />
<asp:Label ID="lblShift" runat="server" Text="Shift" />
<uc:MultiSelectDropDownList ID="mddlShift" runat="server" />
<asp:DropDownList ID="ddlShift" runat="server" Style="display:none" />
<asp:Label ID="lblCrewGroup" runat="server" Text="Crew Group" />
<uc:MultiSelectDropDownList ID="mddlCrewGroup" runat="server" />
<asp:DropDownList ID="ddlCrewGroup" runat="server" Style="display:none" />
<fieldset id="fsEmpFilter" runat="server"></fieldset>
<asp:RadioButton ID="rbtnEmpFilter" runat="server" GroupName="filter" Text="Crew Filter" />
<asp:Label ID="lblEmpNo" runat="server" Text="Crew" />
<ec:CrewList ID="elCrew" runat="server" />
<asp:ImageButton ID="ibtnCrewSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Label ID="lblEmpCld" runat="server" Text="Crew Calendar" />
<lx:UltraWebGrid ID="ugCalendar" runat="server" OnInitializeLayout="ugCalendar_InitializeLayout" OnDblClick="ugCalendar_DblClick" />
<ec:CrewColorLegend ID="ColorLegend1" runat="server" />
</form>
</body>
</html>
