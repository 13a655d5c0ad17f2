<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveProcess" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectListBox" Src="~/Controls/MultiSelectListBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblOperation" runat="server" Text="Operation" />
<asp:DropDownList ID="ddlOperation" runat="server" OnSelectedIndexChanged="ddlOperation_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="1" Text="Add Leave" /><asp:ListItem Value="2" Text="Delete Leave" /><asp:ListItem Value="3" Text="Add Adjustment" /><asp:ListItem Value="4" Text="Delete Adjustment" /></asp:DropDownList>
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblComp" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblScheme" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEmployee" runat="server"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<uc:MultiSelectListBox ID="MultiSelectListBox1" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" />
<asp:Label ID="lblStartDate" runat="server" Text="Start Date" />
<input type="text" id="txtStartDate" runat="server" visible="false" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:Label ID="lblDay" runat="server" Text="Day(s)" />
<asp:TextBox ID="txtDays" runat="server" />
<table><tr id="trExpired" runat="server" visible="false"><td><asp:Label ID="lblExpiredDate" runat="server" Text="Expired Date" />
<input type="text" id="txtExpiredDate" runat="server" visible="false" />
<lx:WebDateChooser ID="wdcExpiredDate" runat="server" /></td></tr></table>
<table><tr id="trType" runat="server" visible="false"><td><asp:Label ID="lblType" runat="server" Text="Type" />
<asp:DropDownList ID="ddlType" runat="server"><asp:ListItem Value="1">Adjustment</asp:ListItem><asp:ListItem Value="2">B/F</asp:ListItem><asp:ListItem Value="3">Forfeit</asp:ListItem></asp:DropDownList></td></tr></table>
<asp:Label ID="lblReason" runat="server" Text="Reason" />
<asp:TextBox ID="txtReason" runat="server" />
<asp:Label ID="lblAMPM" runat="server" Text="AM/PM" />
<asp:DropDownList ID="ddlAMPM" runat="server"><asp:ListItem Value="" /><asp:ListItem>AM</asp:ListItem><asp:ListItem>PM</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnProcess" runat="server" Text="Process" OnClick="btnProcess_Click" />
</form>
</body>
</html>
