<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.Setup.ShiftPatternSetup" %>
<%@ Register TagPrefix="ec" TagName="CrewColorLegend" Src="~/eCrew/UserControl/CrewColorLegend.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>Shift Pattern Setup</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:MultiView ID="mvView" runat="server">
<asp:View ID="vwReadView" runat="server">
<asp:Label ID="lblYearReadView" runat="server" Text="Year" />
<asp:DropDownList ID="ddlYearReadView" runat="server" OnSelectedIndexChanged="ddlYearReadView_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblShiftReadView" runat="server" Text="Shift" />
<asp:DropDownList ID="ddlShiftReadView" runat="server" OnSelectedIndexChanged="ddlShiftReadView_SelectedIndexChanged" AutoPostBack="true" />
</asp:View>
<asp:View ID="vwEditView" runat="server">
<asp:Label ID="lblYearEditView" runat="server" Text="Year" />
<asp:TextBox ID="txtYearEditView" runat="server" />
<asp:Label ID="lblShiftEditView" runat="server" Text="Shift" />
<asp:DropDownList ID="ddlShiftEditView" runat="server" />
</asp:View>
</asp:MultiView>
<asp:Button ID="btnNewSetup" runat="server" Text="New Setup" OnClick="btnNewSetup_Click" />
<asp:Button ID="btnEditSetup" runat="server" Text="Edit Setup" OnClick="btnEditSetup_Click" />
<asp:Button ID="btnDeleteSetup" runat="server" Text="Delete Setup" OnClick="btnDeleteSetup_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<asp:Label ID="lblDayOfWeek" runat="server" Text="Start Day of Week" />
<asp:DropDownList ID="ddlDayOfWeek" runat="server" OnSelectedIndexChanged="ddlDayOfWeek_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>Monday</asp:ListItem><asp:ListItem>Tuesday</asp:ListItem><asp:ListItem>Wednesday</asp:ListItem><asp:ListItem>Thursday</asp:ListItem><asp:ListItem>Friday</asp:ListItem><asp:ListItem>Saturday</asp:ListItem><asp:ListItem>Sunday</asp:ListItem></asp:DropDownList>
<asp:Label ID="lblNoOfWeek" runat="server" Text="No. of Weeks" />
<asp:TextBox ID="txtNoOfWeek" runat="server" Text="1" />
<asp:Button ID="btnGeneratePat" runat="server" Text="Generate Pattern" OnClick="btnGeneratePat_Click" />
<asp:Label ID="lblFromToDate" runat="server" Text="Date (From / To)" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:Button ID="btnGenerateCal" runat="server" Text="Generate Calendar" OnClick="btnGenerateCal_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Label ID="lblTemplatePattern" runat="server" Text="Template Pattern" />
<asp:LinkButton ID="lbtnCopyTemp" runat="server" Text="Copy Template" OnClientClick="document.getElementById('ddlCopyShifTemp').style.display = ''; document.getElementById('lbtnHideCopyTemp').style.display = ''; this.style.display = 'none'; return false;" />
<asp:LinkButton ID="lbtnHideCopyTemp" runat="server" Text="Hide Template" OnClientClick="document.getElementById('ddlCopyShifTemp').style.display = 'none'; document.getElementById('lbtnCopyTemp').style.display = ''; this.style.display = 'none'; return false;" />
<asp:DropDownList ID="ddlCopyShifTemp" runat="server" OnSelectedIndexChanged="ddlCopyShifTemp_SelectedIndexChanged" AutoPostBack="true" />
<lx:UltraWebGrid ID="ugPattern" runat="server" OnInitializeLayout="ugPattern_InitializeLayout" />
<asp:Label ID="lblWorkingPattern" runat="server" Text="Working Pattern" />
<lx:UltraWebGrid ID="ugCalendar" runat="server" OnInitializeLayout="ugCalendar_InitializeLayout" />
<ec:CrewColorLegend ID="ColorLegend1" runat="server" />
</form>
</body>
</html>
