<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveReport2" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectDropDownList" Src="~/Controls/MultiSelectDropDownList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="HEAD1" runat="server"><title></title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="Form1" runat="server">
<uc:MultiSelectDropDownList ID="msFilter1" runat="server" />
<uc:MultiSelectDropDownList ID="msFilter2" runat="server" />
<uc:MultiSelectDropDownList ID="msEmployee" runat="server" />
<uc:MultiSelectDropDownList ID="msLeaveCode" runat="server" />
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblReport" runat="server" />
<asp:DropDownList ID="ddlReport" runat="server" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup" runat="server"><td></td></tr></table>
<asp:Label ID="lblCompany" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup2" runat="server"><td></td></tr></table>
<asp:Label ID="lblLvSchm" runat="server" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trFilter1" runat="server"><td></td></tr></table>
<asp:Label ID="lblFilter1" runat="server" />
<table><tr id="trFilter2" runat="server"><td></td></tr></table>
<asp:Label ID="lblFilter2" runat="server" />
<table><tr id="trEmployee" runat="server"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" />
<asp:HiddenField ID="hidEmployee" runat="server" />
<table><tr id="trLeaveCode" runat="server"><td></td></tr></table>
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:HiddenField ID="hidLeaveCode" runat="server" />
<table><tr id="trDateRange" runat="server"><td></td></tr></table>
<asp:Label ID="lblDateRange" runat="server" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:Label ID="lblTo2" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<table><tr id="trDate" runat="server"><td></td></tr></table>
<asp:Label ID="lblDate2" runat="server" />
<lx:WebDateChooser ID="wdcDate" runat="server" />
<table><tr id="trYear" runat="server"><td></td></tr></table>
<asp:Label ID="lblYear" runat="server" />
<asp:DropDownList ID="ddlYear" runat="server" />
<table><tr id="trMonthYearRange" runat="server"><td></td></tr></table>
<asp:Label ID="lblMonthYearRange" runat="server" />
<asp:DropDownList ID="ddlMonthRange1" runat="server" />
<asp:DropDownList ID="ddlYearRange1" runat="server" />
<asp:Label ID="lblTo3" runat="server" />
<asp:DropDownList ID="ddlMonthRange2" runat="server" />
<asp:DropDownList ID="ddlYearRange2" runat="server" />
<table><tr id="trMonthYear" runat="server"><td></td></tr></table>
<asp:Label ID="lblMonthYear" runat="server" />
<asp:DropDownList ID="ddlMonth2" runat="server" />
<asp:DropDownList ID="ddlYear2" runat="server" />
<table><tr id="trSortBy" runat="server"><td></td></tr></table>
<asp:Label ID="lblSortBy" runat="server" />
<asp:DropDownList ID="ddlSortBy" runat="server" />
<table><tr id="trGroupBy" runat="server"><td></td></tr></table>
<asp:Label ID="lblGroupBy" runat="server" />
<asp:DropDownList ID="ddlGroupBy" runat="server" />
<table><tr id="trFormat" runat="server"><td></td></tr></table>
<asp:Label ID="lblFormat" runat="server" />
<asp:DropDownList ID="ddlFormat" runat="server" />
<table><tr id="trRecalculation" runat="server"><td></td></tr></table>
<asp:Label ID="lblRecalculation" runat="server" />
<asp:CheckBox ID="chkRecalculation" runat="server" />
<asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="btnPreview_Click" />
<asp:Label ID="lblSex" runat="server" />
<asp:Label ID="lblCategory" runat="server" />
<asp:Label ID="lblLeaveScheme" runat="server" />
<asp:Label ID="lblCutOffDate" runat="server" />
<asp:Label ID="lblDeptField" runat="server" />
<asp:Label ID="lblSecField" runat="server" />
</form>
</body>
</html>
