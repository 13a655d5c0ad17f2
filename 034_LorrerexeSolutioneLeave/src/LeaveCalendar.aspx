<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveCalendar" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="go" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<asp:Label ID="lblPeriod" runat="server" />
<asp:DropDownList ID="ddlMonth" runat="server" />
<asp:DropDownList ID="ddlYear" runat="server" />
<asp:DropDownList ID="ddlIndirect" runat="server" />
<asp:DropDownList ID="ddlViewBy" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Label ID="lblDept" runat="server" />
<asp:DropDownList ID="ddlDepartment" runat="server" />
<asp:Label ID="lblSection" runat="server" />
<asp:DropDownList ID="ddlSection" runat="server" />
<asp:Label ID="lblPending" runat="server" />
<table><tr><td id="tdRecommendedColor" runat="server"></td></tr></table>
<table><tr><td id="tdRecommendedText" runat="server"></td></tr></table>
<asp:Label ID="lblRecommended" runat="server" />
<asp:Label ID="lblToday" runat="server" />
<lx:WebCalendar ID="Calendar2" runat="server" />
<asp:Button ID="btnExportToExcel" runat="server" Text="Export To Excel" />
<asp:Label ID="lblQuery" runat="server" />
<table><tr><td id="tdPendingColor" runat="server"></td></tr></table>
<table><tr><td id="tdPendingText" runat="server"></td></tr></table>
</form>
</body>
</html>
