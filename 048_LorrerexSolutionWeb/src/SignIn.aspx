<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.SignIn" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Solution</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div><asp:Literal ID="litTop1" runat="server" /></div>
        <div><asp:Literal ID="litTop2" runat="server" /></div>
        <img id="imgMain" runat="server" alt="" />
        <p><asp:Label ID="lblGreetingMsg" runat="server" /></p>
        <ul>
            <li id="liCountry" runat="server" visible="false">
                <asp:Label ID="lblCountry" runat="server" Text="Country" Visible="false" />
                <asp:DropDownList ID="ddlCountry" runat="server" Visible="false" AutoPostBack="true" OnSelectedIndexChanged="ddlCountry_SelectedIndexChanged" />
            </li>
            <li><asp:Label ID="lblEmpNo" runat="server" Text="Emp No" /> <asp:TextBox ID="txtEmpNo" runat="server" /></li>
            <li>Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></li>
            <li id="liCompany" runat="server">Company
                <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
                <asp:TextBox ID="txtCompany" runat="server" Visible="false" />
            </li>
            <li id="liPeriod" runat="server">Period <asp:DropDownList ID="ddlYear" runat="server" /> <asp:DropDownList ID="ddlMonth" runat="server" /></li>
            <li id="liProfile" runat="server" visible="false">Profile <asp:DropDownList ID="ddlProfile" runat="server" /></li>
        </ul>
        <p><asp:Label ID="lblMessage" runat="server" /></p>
        <asp:Label ID="litSSLScript" runat="server" />
        <asp:Button ID="btnLogin" runat="server" Text="Sign In" OnClick="btnLogin_Click" />
        <asp:HyperLink ID="lnkForgotPwd" runat="server" Visible="false" />
        <input type="hidden" id="hidCompany" runat="server" />
        <input type="hidden" id="hidRetry" runat="server" />
        <asp:Label ID="lblStopApplication" runat="server" style="display:none" />
        <p><asp:Label ID="lblStopApplicationMsg" runat="server" /></p>
        <div><asp:Literal ID="litMessage" runat="server" /></div>
        <div id="divNews" runat="server"><asp:Literal ID="litNews" runat="server" /></div>
    </form>
</body>
</html>
