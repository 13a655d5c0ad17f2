<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.CrewDailyCalenda" %>
<%@ Register TagPrefix="ec" TagName="CrewColorLegend" Src="~/eCrew/UserControl/CrewColorLegend.ascx" %>
<%@ Register TagPrefix="ec" TagName="CrewList" Src="~/eCrew/UserControl/CrewList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>Daily Schedule</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:HiddenField ID="hidIsPostBack" runat="server" />
<lx:AjaxModelPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlCrewSearch" />
<asp:Panel ID="pnlCrewSearch" runat="server"><asp:Label ID="lblSerachTitle1" runat="server" Text="Crew Search" />
<iframe id="ifrmCrewSearch" runat="server" src="Tool/CrewSearch.aspx?mode=all&amp;call_control_name=elCrew"></iframe></asp:Panel>
<asp:Label ID="lblEmpNo" runat="server" Text="Crew" />
<ec:CrewList ID="elCrew" runat="server" />
<asp:ImageButton ID="ibtnCrewSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnSearch" runat="server" Text="Search" />
<asp:Label ID="lblDateFromTo" runat="server" Text="Date (From / To)" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:Label ID="lblViewScheduleBy" runat="server" Text="View Schedule By" />
<asp:DropDownList ID="ddlCldView" runat="server"><asp:ListItem Value="PLAN_STATUS" Text="Plan Status" /><asp:ListItem Value="ACTUAL_STATUS" Text="Actual Status" /><asp:ListItem Value="DETAILS_STATUS" Text="Details Status" /></asp:DropDownList>
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:GridView ID="gvCrewInfo" runat="server" />
<asp:Label ID="lblEmpCld" runat="server" Text="Crew Calendar" />
<lx:UltraWebGrid ID="ugCalendar" runat="server" OnInitializeLayout="ugCalendar_InitializeLayout" OnDblClick="ugCalendar_DblClick" />
<ec:CrewColorLegend ID="ColorLegend1" runat="server" />
</form>
</body>
</html>
