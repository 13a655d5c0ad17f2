<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ChangePassword" %>
<%-- ~/ChangePwd.aspx, where GoTo, Main, LeftNew and the modules send a password change: eSolution's change-password
     screen is eClaim's ChangePassword (005), served here with its markup. --%>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="~/eClaim.New/ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Employee" PageName="Change Password" />
Old Password <asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" />
New Password <asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" />
Confirm New Password <asp:TextBox ID="txtNewPassword2" runat="server" TextMode="Password" />
<lx:TSButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
