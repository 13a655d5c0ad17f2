<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.Report.Report" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectDropDownList" Src="~/Controls/MultiSelectDropDownList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>eCrew Report</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" Style="display:none"><asp:Image ID="imgLoading" runat="server" /><asp:Label ID="Label1" runat="server" Text="Loading..." /></asp:Panel>
<asp:HiddenField ID="hidPostBack" runat="server" />
<table id="tblReport" runat="server"><tr><td></td></tr></table>
<asp:Label ID="lblPageTitle" runat="server" Text="eCrew Report" />
<table id="tblFilter" runat="server"><tr><td></td></tr></table>
<table><tr id="trReportType" runat="server"><td></td></tr></table>
<asp:Label ID="lblReportType" runat="server" Text="Report Type" />
<asp:DropDownList ID="ddlReportType" runat="server" OnSelectedIndexChanged="ddlReportType_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trRig" runat="server"><td></td></tr></table>
<asp:Label ID="lblRig" runat="server" Text="Rig" />
<asp:DropDownList ID="ddlRig" runat="server" />
<table><tr id="trShift" runat="server"><td></td></tr></table>
<asp:Label ID="lblShift" runat="server" Text="Shift" />
<uc:MultiSelectDropDownList ID="mddlShift" runat="server" />
<table><tr id="trCrewGroup" runat="server"><td></td></tr></table>
<asp:Label ID="lblCrewGroup" runat="server" Text="Crew Group" />
<uc:MultiSelectDropDownList ID="mddlCrewGroup" runat="server" />
<table><tr id="trEmployee" runat="server"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<uc:MultiSelectDropDownList ID="mddlEmployee" runat="server" />
<table><tr id="trDates" runat="server"><td></td></tr></table>
<asp:Label ID="lblDateRange" runat="server" Text="Date Range" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<table><tr id="trCrewChangedStatus" runat="server"><td></td></tr></table>
<asp:Label ID="lblCrewChangedStatus" runat="server" Text="Crew Changed Status" />
<asp:RadioButtonList ID="rblCrewChangedStatus" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="" Text="All" /><asp:ListItem Value="1" Text="Approved" /></asp:RadioButtonList>
<table><tr id="trCustomizedRptTitle" runat="server"><td></td></tr></table>
<asp:Label ID="lblReportTitle" runat="server" Text="Report Title" />
<asp:TextBox ID="txtRptTitle" runat="server" />
<asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="btnPreview_Click" />
<asp:Button ID="btnExportExcel" runat="server" Text="Export Excel" OnClick="btnExportExcel_Click" />
<asp:Button ID="btnExportPDF" runat="server" Text="Export PDF" OnClick="btnExportPDF_Click" />
<asp:Button ID="btnBlankPostBack" runat="server" Text="BlankPostBack" Style="display:none" />
<table><tr id="trFelCelPreview" runat="server"><td></td></tr></table>
<flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" />
</form>
</body>
</html>
