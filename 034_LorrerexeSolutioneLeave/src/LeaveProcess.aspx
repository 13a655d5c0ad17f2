<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveProcess" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectListBox" Src="~/Controls/MultiSelectListBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblOperation" runat="server" />
<asp:DropDownList ID="ddlOperation" runat="server" OnSelectedIndexChanged="ddlOperation_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem></asp:DropDownList>
<table><tr id="trEntpSetup" runat="server"><td></td></tr></table>
<asp:Label ID="lblComp" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup2" runat="server"><td></td></tr></table>
<asp:Label ID="lblScheme" runat="server" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEmployee" runat="server"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" />
<uc:MultiSelectListBox ID="MultiSelectListBox1" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" />
<asp:Label ID="lblStartDate" runat="server" />
<input type="text" id="txtStartDate" runat="server" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:Label ID="lblDay" runat="server" />
<asp:TextBox ID="txtDays" runat="server" />
<table><tr id="trExpired" runat="server"><td></td></tr></table>
<asp:Label ID="lblExpiredDate" runat="server" />
<input type="text" id="txtExpiredDate" runat="server" />
<lx:WebDateChooser ID="wdcExpiredDate" runat="server" />
<table><tr id="trType" runat="server"><td></td></tr></table>
<asp:Label ID="lblType" runat="server" />
<asp:DropDownList ID="ddlType" runat="server" />
<asp:Label ID="lblReason" runat="server" />
<asp:TextBox ID="txtReason" runat="server" />
<asp:Label ID="lblAMPM" runat="server" />
<asp:DropDownList ID="ddlAMPM" runat="server" />
<asp:Button ID="btnProcess" runat="server" Text="Process" OnClick="btnProcess_Click" />
</form>
</body>
</html>
