<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveRecalculation" %>
<%@ Register TagPrefix="uc" TagName="MultiSelectListBox" Src="~/Controls/MultiSelectListBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trEntpSetup" runat="server"><td></td></tr></table>
<asp:Label ID="lblComp" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup2" runat="server"><td></td></tr></table>
<asp:Label ID="lblScheme" runat="server" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEmployee" runat="server"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" />
<uc:MultiSelectListBox ID="MultiSelectListBox1" runat="server" />
<table><tr id="trLeaveCode" runat="server"><td></td></tr></table>
<asp:Label ID="lblLeaveCode" runat="server" />
<uc:MultiSelectListBox ID="MultiSelectListBox2" runat="server" />
<table><tr id="trOverSick" runat="server"><td></td></tr></table>
<asp:Label ID="lblOverSick" runat="server" />
<asp:CheckBox ID="chkOverSick" runat="server" />
<asp:TextBox ID="txtOverSick" runat="server" />
<table><tr id="trOverHosp" runat="server"><td></td></tr></table>
<asp:Label ID="lblOverHosp" runat="server" />
<asp:CheckBox ID="chkOverHosp" runat="server" />
<asp:TextBox ID="txtOverHosp" runat="server" />
<table><tr id="trOverOther" runat="server"><td></td></tr></table>
<asp:Label ID="lblOverOther" runat="server" />
<asp:CheckBox ID="chkOverOther" runat="server" />
<asp:TextBox ID="txtOverOther" runat="server" />
<table><tr id="trRecalAdjust" runat="server"><td></td></tr></table>
<asp:Label ID="lblRecalAdjust" runat="server" />
<asp:CheckBox ID="chkRecalAdjust" runat="server" />
<table><tr id="trRecalAnnu" runat="server"><td></td></tr></table>
<asp:Label ID="lblRecalAnnu" runat="server" />
<asp:CheckBox ID="chkRecalAnnu" runat="server" />
<table><tr id="trRecalAll" runat="server"><td></td></tr></table>
<asp:Label ID="lblRecalAll" runat="server" />
<asp:CheckBox ID="chkRecalAll" runat="server" />
<table><tr id="trButton" runat="server"><td></td></tr></table>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
