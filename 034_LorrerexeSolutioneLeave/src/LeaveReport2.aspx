<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveReport2" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectDropDownList" Src="~/Controls/MultiSelectDropDownList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="HEAD1" runat="server"><title></title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblReport" runat="server" Text="Report" />
<asp:DropDownList ID="ddlReport" runat="server" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblLvSchm" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trFilter1" runat="server"><td><asp:Label ID="lblFilter1" runat="server" />
<uc:MultiSelectDropDownList ID="msFilter1" runat="server" /></td></tr></table>
<table><tr id="trFilter2" runat="server"><td><asp:Label ID="lblFilter2" runat="server" />
<uc:MultiSelectDropDownList ID="msFilter2" runat="server" /></td></tr></table>
<table><tr id="trEmployee" runat="server"><td><asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<uc:MultiSelectDropDownList ID="msEmployee" runat="server" />
<asp:HiddenField ID="hidEmployee" runat="server" /></td></tr></table>
<table><tr id="trLeaveCode" runat="server"><td><asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<uc:MultiSelectDropDownList ID="msLeaveCode" runat="server" />
<asp:HiddenField ID="hidLeaveCode" runat="server" /></td></tr></table>
<table><tr id="trDateRange" runat="server"><td><asp:Label ID="lblDateRange" runat="server" Text="Date Range" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:Label ID="lblTo2" runat="server" Text="to" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" /></td></tr></table>
<table><tr id="trDate" runat="server"><td><asp:Label ID="lblDate2" runat="server" Text="Date" />
<lx:WebDateChooser ID="wdcDate" runat="server" /></td></tr></table>
<table><tr id="trYear" runat="server"><td><asp:Label ID="lblYear" runat="server" Text="Year" />
<asp:DropDownList ID="ddlYear" runat="server" /></td></tr></table>
<table><tr id="trMonthYearRange" runat="server"><td><asp:Label ID="lblMonthYearRange" runat="server" Text="Month/Year Range" />
<asp:DropDownList ID="ddlMonthRange1" runat="server" />
<asp:DropDownList ID="ddlYearRange1" runat="server" />
<asp:Label ID="lblTo3" runat="server" Text="to" />
<asp:DropDownList ID="ddlMonthRange2" runat="server" />
<asp:DropDownList ID="ddlYearRange2" runat="server" /></td></tr></table>
<table><tr id="trMonthYear" runat="server"><td><asp:Label ID="lblMonthYear" runat="server" Text="Month/Year" />
<asp:DropDownList ID="ddlMonth2" runat="server" />
<asp:DropDownList ID="ddlYear2" runat="server" /></td></tr></table>
<table><tr id="trSortBy" runat="server"><td><asp:Label ID="lblSortBy" runat="server" Text="Sort By" />
<asp:DropDownList ID="ddlSortBy" runat="server" /></td></tr></table>
<table><tr id="trGroupBy" runat="server"><td><asp:Label ID="lblGroupBy" runat="server" Text="Group By" />
<asp:DropDownList ID="ddlGroupBy" runat="server" /></td></tr></table>
<table><tr id="trFormat" runat="server"><td><asp:Label ID="lblFormat" runat="server" Text="Format" />
<asp:DropDownList ID="ddlFormat" runat="server" /></td></tr></table>
<table><tr id="trRecalculation" runat="server"><td><asp:Label ID="lblRecalculation" runat="server" Text="Recalculate" />
<asp:CheckBox ID="chkRecalculation" runat="server" /></td></tr></table>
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
