<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveCalendar2" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Panel ID="pnlEmpInfo" runat="server">
<asp:Label ID="lblPeriod" runat="server" Text="Period" />
<asp:DropDownList ID="ddlMonth" runat="server" ToolTip="Month" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1">Jan</asp:ListItem><asp:ListItem Value="2">Feb</asp:ListItem><asp:ListItem Value="3">Mar</asp:ListItem><asp:ListItem Value="4">Apr</asp:ListItem><asp:ListItem Value="5">May</asp:ListItem><asp:ListItem Value="6">Jun</asp:ListItem><asp:ListItem Value="7">Jul</asp:ListItem><asp:ListItem Value="8">Aug</asp:ListItem><asp:ListItem Value="9">Sep</asp:ListItem><asp:ListItem Value="10">Oct</asp:ListItem><asp:ListItem Value="11">Nov</asp:ListItem><asp:ListItem Value="12">Dec</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlYear" runat="server" ToolTip="Year" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlIndirect" runat="server" ToolTip="Indirect View" Visible="false" OnSelectedIndexChanged="ddlIndirect_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>0</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlViewBy" runat="server" ToolTip="View By" Visible="false" OnSelectedIndexChanged="ddlViewBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Division</asp:ListItem><asp:ListItem Value="1">Department</asp:ListItem><asp:ListItem Value="2">Team</asp:ListItem></asp:DropDownList>
<asp:Label ID="lblEmp" runat="server" Text="Employee" Visible="false" />
<asp:DropDownList ID="ddlEmployee" runat="server" Visible="false" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblDept" runat="server" Text="Department" Visible="false" />
<asp:DropDownList ID="ddlDepartment" runat="server" Visible="false" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblSection" runat="server" Text="Section" Visible="false" />
<asp:DropDownList ID="ddlSection" runat="server" Visible="false" OnSelectedIndexChanged="ddlSection_SelectedIndexChanged" AutoPostBack="true" />
</asp:Panel>
<div style="<%= CalDivStyle %>"><lx:WebCalendar ID="Calendar2" runat="server" /></div>
<table id="tblLegend" runat="server"><tr>
<td><div id="divPendingColor" runat="server" style="width:12px;height:12px"></div></td><td><asp:Label ID="lblPending" runat="server" /></td>
<td><div id="divRecommended" runat="server"><div id="divRecommendedColor" runat="server" style="width:12px;height:12px"></div><asp:Label ID="lblRecommended" runat="server" /></div></td>
<td><asp:Label ID="lblToday" runat="server" Text="Today" /></td>
</tr></table>
</form>
</body>
</html>
