<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveReport" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<table id="Table1" runat="server"></table>
<input type="hidden" id="hidDate1" runat="server" />
<input type="hidden" id="hidDate2" runat="server" />
<input type="hidden" id="hidCode1" runat="server" />
<input type="hidden" id="hidCode2" runat="server" />
<div style="display:none">
<input type="text" id="access" runat="server" />
<input type="text" id="cat" runat="server" />
<input type="text" id="emp" runat="server" />
<input type="text" id="sname" runat="server" />
<input type="text" id="password" runat="server" />
<input type="text" id="p" runat="server" />
<input type="text" id="company" runat="server" />
<input type="text" id="logperiod" runat="server" />
<input type="text" id="type" runat="server" />
<input type="text" id="sortby" runat="server" />
<input type="text" id="firstemp" runat="server" />
<input type="text" id="lastemp" runat="server" />
<input type="text" id="ltype" runat="server" />
<input type="text" id="ltype1" runat="server" />
<input type="text" id="ltype2" runat="server" />
<input type="text" id="y1" runat="server" />
<input type="text" id="m1" runat="server" />
<input type="text" id="d1" runat="server" />
<input type="text" id="y2" runat="server" />
<input type="text" id="m2" runat="server" />
<input type="text" id="d2" runat="server" />
<input type="text" id="f1" runat="server" />
<input type="text" id="by" runat="server" />
<input type="text" id="date1y" runat="server" />
<input type="text" id="date1m" runat="server" />
<input type="text" id="date1d" runat="server" />
<input type="text" id="date2y" runat="server" />
<input type="text" id="date2m" runat="server" />
<input type="text" id="date2d" runat="server" />
<input type="text" id="deptcode" runat="server" />
<input type="text" id="deptkey" runat="server" />
<input type="text" id="deptfield" runat="server" />
<input type="text" id="empno" runat="server" />
<input type="text" id="query" runat="server" />
<input type="text" id="cgiempno" runat="server" />
<input type="text" id="jsprint" runat="server" />
</div>
<input type="hidden" id="hidErrMsg" runat="server" />
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblReport" runat="server" Text="Report" />
<asp:DropDownList ID="ddlReport" runat="server" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trFormat" runat="server"><td><asp:Label ID="lblFormat" runat="server" Text="Format" />
<asp:DropDownList ID="ddlFormat" runat="server" OnSelectedIndexChanged="ddlFormat_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>ExcelFile</asp:ListItem><asp:ListItem>PDF</asp:ListItem></asp:DropDownList></td></tr></table>
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblLvSchm" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trDepartment" runat="server"><td><asp:Label ID="lblDepartment" runat="server" Text="Department" />
<asp:DropDownList ID="ddlDepartment1" runat="server" OnSelectedIndexChanged="ddlDepartment1_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblTo4" runat="server" Text="to" />
<asp:DropDownList ID="ddlDepartment2" runat="server" OnSelectedIndexChanged="ddlDepartment2_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trCategory" runat="server"><td><asp:Label ID="lblCat" runat="server" Text="Category" />
<asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trSection" runat="server"><td><asp:Label ID="lblSec" runat="server" Text="Section" />
<asp:DropDownList ID="ddlSection" runat="server" OnSelectedIndexChanged="ddlSection_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEmployee" runat="server"><td><asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee1" runat="server" OnSelectedIndexChanged="ddlEmployee1_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblTo0" runat="server" Text="to" />
<asp:DropDownList ID="ddlEmployee2" runat="server" OnSelectedIndexChanged="ddlEmployee2_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trLeaveCode" runat="server"><td><asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLeaveCode1" runat="server" OnSelectedIndexChanged="ddlLeaveCode1_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblTo1" runat="server" Text="to" />
<asp:DropDownList ID="ddlLeaveCode2" runat="server" OnSelectedIndexChanged="ddlLeaveCode2_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trDateRangeBy" runat="server"><td><asp:Label ID="lblBy1" runat="server" Text="Date Range By" />
<asp:DropDownList ID="ddlBy" runat="server" OnSelectedIndexChanged="ddlBy_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trDateRange" runat="server"><td><asp:Label ID="lblDateRange" runat="server" Text="Date Range" />
<input type="text" id="txtStartDate" runat="server" visible="false" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:Label ID="lblTo2" runat="server" Text="to" />
<input type="text" id="txtEndDate" runat="server" visible="false" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" /></td></tr></table>
<table><tr id="trDate2" runat="server"><td><asp:Label ID="lblDate2" runat="server" Text="Date" />
<lx:WebDateChooser ID="wdcStartDate2" runat="server" /></td></tr></table>
<table><tr id="trYear1" runat="server"><td><asp:Label ID="lblYear1" runat="server" Text="Year" />
<asp:DropDownList ID="ddlYear1" runat="server" /></td></tr></table>
<table><tr id="trMonthYear" runat="server"><td><asp:Label ID="lblMonthYear2" runat="server" Text="Month/Year Range" />
<asp:DropDownList ID="ddlMonth2" runat="server" />
<asp:DropDownList ID="ddlYear2" runat="server" />
<asp:Label ID="lblTo3" runat="server" Text="to" />
<asp:DropDownList ID="ddlMonth3" runat="server" />
<asp:DropDownList ID="ddlYear3" runat="server" /></td></tr></table>
<table><tr id="trMonthYear4" runat="server"><td><asp:Label ID="lblMonthYear4" runat="server" Text="Month/Year" />
<asp:DropDownList ID="ddlMonth4" runat="server" />
<asp:DropDownList ID="ddlYear4" runat="server" /></td></tr></table>
<table><tr id="trCustom" runat="server"><td><asp:Label ID="lblCustom" runat="server" Text="As At" />
<asp:DropDownList ID="ddlCustom" runat="server" /></td></tr></table>
<table><tr id="trSortBy" runat="server"><td><asp:Label ID="lblSortBy" runat="server" Text="Sort By" />
<asp:DropDownList ID="ddlSortBy" runat="server" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trChkLeave" runat="server"><td><asp:Label ID="lblChkLeave" runat="server" Text="Check Leave" />
<asp:CheckBox ID="chkChkLeave" runat="server" /></td></tr></table>
<table><tr id="trToClear" runat="server" visible="false"><td><asp:Label ID="lblToClear" runat="server" Text="Show To Clear" />
<asp:CheckBox ID="chkToClear" runat="server" /></td></tr></table>
<asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="btnPrint_Click" />
<asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="btnPreview_Click" />
<div style="display:none">
<asp:Label ID="lblSex" runat="server" />
<asp:Label ID="lblCategory" runat="server" />
<asp:Label ID="lblLeaveScheme" runat="server" />
<asp:Label ID="lblCutOffDate" runat="server" />
<asp:Label ID="lblDeptField" runat="server" />
<asp:Label ID="lblSecField" runat="server" />
</div>
</form>
</body>
</html>
