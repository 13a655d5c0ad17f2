<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveCalendar" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="go" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<asp:Label ID="lblPeriod" runat="server" Text="Period" />
<asp:DropDownList ID="ddlMonth" runat="server" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem><asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlIndirect" runat="server" Visible="false" OnSelectedIndexChanged="ddlIndirect_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlViewBy" runat="server" Visible="false" OnSelectedIndexChanged="ddlViewBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>0</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlEmployee" runat="server" Visible="false" />
<asp:Label ID="lblDept" runat="server" Text="Department" Visible="false" />
<asp:DropDownList ID="ddlDepartment" runat="server" Visible="false" />
<asp:Label ID="lblSection" runat="server" Text="Section" Visible="false" />
<asp:DropDownList ID="ddlSection" runat="server" Visible="false" />
<table><tr><td id="tdRecommendedColor" runat="server" visible="false"></td></tr></table>
<table><tr><td id="tdRecommendedText" runat="server" visible="false"><asp:Label ID="lblRecommended" runat="server" /></td></tr></table>
<asp:Label ID="lblToday" runat="server" />
<lx:WebCalendar ID="Calendar2" runat="server" />
<asp:Button ID="btnExportToExcel" runat="server" Text="Export To Excel" Visible="false" OnClick="btnExportToExcel_Click" />
<asp:Label ID="lblQuery" runat="server" />
<table><tr><td id="tdPendingColor" runat="server"></td></tr></table>
<table><tr><td id="tdPendingText" runat="server"><asp:Label ID="lblPending" runat="server" /></td></tr></table>
</form>
</body>
</html>
