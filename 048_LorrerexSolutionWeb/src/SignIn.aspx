<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseSignIn" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Solution</title></head>
<body>
<form id="form1" runat="server">
    <div><asp:Literal ID="litTop1" runat="server" /></div>
    <div><asp:Literal ID="litTop2" runat="server" /></div>
    <img id="imgLogo" runat="server" alt="" /> <img id="imgMain" runat="server" alt="" />
    <p><asp:Label ID="lblGreetingMsg" runat="server" /></p>
    <ul>
        <li id="liCountry" runat="server"><asp:Label ID="lblCountry" runat="server" Text="Country" />
            <asp:DropDownList ID="ddlCountry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCountry_SelectedIndexChanged" /></li>
        <li><asp:Label ID="lblEmpNo" runat="server" Text="Emp No" /> <asp:TextBox ID="txtEmpNo" runat="server" /></li>
        <li>Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></li>
        <li id="liCompany" runat="server">Company
            <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
            <asp:TextBox ID="txtCompany" runat="server" Visible="false" /></li>
        <li id="liPeriod" runat="server">Period <asp:DropDownList ID="ddlYear" runat="server" /> <asp:DropDownList ID="ddlMonth" runat="server" /> <asp:DropDownList ID="ddlCycle" runat="server" /></li>
        <li id="liProfile" runat="server" visible="false">Profile <asp:DropDownList ID="ddlProfile" runat="server" /></li>
    </ul>
    <div id="dvCaptcha" runat="server" visible="false"><img id="imgCap" runat="server" alt="" /> <asp:TextBox ID="txtCaptcha" runat="server" /></div>
    <div id="dvOtp" runat="server" visible="false">OTP <asp:TextBox ID="txtOtp" runat="server" /></div>
    <div id="dvQrCode" runat="server" visible="false"><table><tr><td id="tdQr1" runat="server"><img id="imgQrCode" runat="server" alt="" /><asp:Label ID="lblQrCode" runat="server" /></td>
        <td id="tdQr2" runat="server"><div id="dvQrCode2" runat="server"><img id="imgQrCode2" runat="server" alt="" /><asp:Label ID="lblQrCode2" runat="server" /></div></td></tr></table></div>
    <p><asp:Label ID="lblMessage" runat="server" /></p>
    <asp:Label ID="litSsl" runat="server" />
    <asp:Button ID="btnSignIn" runat="server" Text="Sign In" OnClick="btnSignIn_Click" />
    <asp:LinkButton ID="lnkForgotPwd" runat="server" Text="Forgot Password" />
    <asp:Literal ID="litSingPass" runat="server" />
    <input type="hidden" id="hidCompany" runat="server" />
    <input type="hidden" id="hidRetry" runat="server" />
    <p><asp:Label ID="lblStopApplicationMsg" runat="server" /></p>
    <div><asp:Literal ID="litMessage" runat="server" /></div>
    <asp:Literal ID="litBody" runat="server" />
    <div id="divNews" runat="server"><asp:Literal ID="litNews" runat="server" /></div>
</form>
</body>
</html>
