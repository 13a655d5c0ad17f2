<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TravelCalendar" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Employee" PageName="Travel Calendar" />
<div id="secForm" runat="server"></div>
<asp:Button ID="btnPrevMonth" runat="server" OnClick="btnPrevMonth_OnClick" />
<asp:Button ID="btnNextMonth" runat="server" OnClick="btnNextMonth_OnClick" />
<asp:DropDownList ID="ddlPeriod" runat="server" />
<asp:CheckBox ID="chkCurrentWeek" runat="server" />
<asp:UpdatePanel ID="updatepanelDiv" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<lx:DataCalendar ID="dcEntry" runat="server" FirstDayOfWeek="Monday" OnPreRender="dcEntry_PreRender" OnItemDataBound="dcEntry_ItemDataBound" />
<asp:GridView ID="gvTravelCal" runat="server" OnRowDataBound="gvTravelCal_RowDataBound" />
</form>
</body>
</html>
