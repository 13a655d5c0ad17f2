<%@ Page Language="C#" Inherits="Lorrerex.eSolution.SignIn" %>
<%-- ~/Login.aspx, where eClaim's and eLeave's mail links (006 EmailBuilder, 034 LeaveAdapter), Logout and EntLogin send the user: eSolution's sign-in page, as ~/SignIn.aspx. --%>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Literal ID="litTop1" runat="server" />
<asp:Literal ID="litTop2" runat="server" />
<asp:Literal ID="litMessage" runat="server" />
<img id="imgMain" runat="server" alt="" />
<asp:Label ID="lblGreetingMsg" runat="server" />
<li id="liCountry" runat="server" visible="false"><asp:Label ID="lblCountry" runat="server" Visible="false" />
<asp:DropDownList ID="ddlCountry" runat="server" Visible="false" OnSelectedIndexChanged="ddlCountry_SelectedIndexChanged" AutoPostBack="true" /></li>
<asp:Label ID="lblEmpNo" runat="server" />
<asp:TextBox ID="txtEmpNo" runat="server" />
Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
<li id="liCompany" runat="server">Company <asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtCompany" runat="server" Visible="false" /></li>
<li id="liPeriod" runat="server">Period <asp:DropDownList ID="ddlYear" runat="server" />
<asp:DropDownList ID="ddlMonth" runat="server" />
<asp:DropDownList ID="ddlCycle" runat="server" /></li>
<li id="liProfile" runat="server" visible="false">Profile <asp:DropDownList ID="ddlProfile" runat="server" /></li>
<asp:Label ID="lblMessage" runat="server" />
<asp:Label ID="litSSLScript" runat="server" />
<asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
<asp:HyperLink ID="lnkForgotPwd" runat="server" Text="Forgot Pwd" />
<li id="liRegisterLink" runat="server" visible="false"><asp:HyperLink ID="lnkRegister" runat="server" Text="Register" Visible="false" /></li>
<li id="liRecruitLink" runat="server"><asp:Button ID="btnHome2" runat="server" Text="Home2" Visible="false" OnClick="btnHome2_Click" />
<asp:Button ID="btnJobListing" runat="server" Text="Job Listing" Visible="false" OnClick="btnJobListing_Click" /></li>
<input type="hidden" id="hidAppliedPost" runat="server" />
<input type="hidden" id="hidCompany" runat="server" />
<input type="hidden" id="hidEmpType" runat="server" />
<input type="hidden" id="hidRetry" runat="server" />
<input type="hidden" id="hidPassword" runat="server" />
<asp:Label ID="lblStopApplication" runat="server" />
<asp:Label ID="lblStopApplicationMsg" runat="server" />
<div id="divNews" runat="server"></div>
<asp:Literal ID="litNews" runat="server" />
</form>
</body>
</html>
