<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveRecalculation" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectListBox" Src="~/Controls/MultiSelectListBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblComp" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblScheme" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEmployee" runat="server"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<uc:MultiSelectListBox ID="MultiSelectListBox1" runat="server" />
<table><tr id="trLeaveCode" runat="server"><td></td></tr></table>
<asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<uc:MultiSelectListBox ID="MultiSelectListBox2" runat="server" />
<table><tr id="trOverSick" runat="server"><td></td></tr></table>
<asp:Label ID="lblOverSick" runat="server" Text="Override Sick Leave" />
<asp:CheckBox ID="chkOverSick" runat="server" />
<asp:TextBox ID="txtOverSick" runat="server" />
<table><tr id="trOverHosp" runat="server"><td></td></tr></table>
<asp:Label ID="lblOverHosp" runat="server" Text="Override Hospitalisation Leave" />
<asp:CheckBox ID="chkOverHosp" runat="server" />
<asp:TextBox ID="txtOverHosp" runat="server" />
<table><tr id="trOverOther" runat="server"><td></td></tr></table>
<asp:Label ID="lblOverOther" runat="server" Text="Override Other Leave" />
<asp:CheckBox ID="chkOverOther" runat="server" />
<asp:TextBox ID="txtOverOther" runat="server" />
<table><tr id="trRecalAdjust" runat="server"><td></td></tr></table>
<asp:Label ID="lblRecalAdjust" runat="server" Text="Recalculate Adjustment" />
<asp:CheckBox ID="chkRecalAdjust" runat="server" />
<table><tr id="trRecalAnnu" runat="server"><td></td></tr></table>
<asp:Label ID="lblRecalAnnu" runat="server" Text="Recalculate Annual Leave" />
<asp:CheckBox ID="chkRecalAnnu" runat="server" />
<table><tr id="trRecalAll" runat="server"><td></td></tr></table>
<asp:Label ID="lblRecalAll" runat="server" Text="Recalculate All" />
<asp:CheckBox ID="chkRecalAll" runat="server" />
<table><tr id="trButton" runat="server"><td></td></tr></table>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
