<%@ Page Language="C#" Inherits="Lorrerex.eSolution.ForgotPwd" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<asp:Label ID="lblMsg2" runat="server" />
<table><tr id="ID" runat="server"><td><asp:Label ID="lblEmpNo" runat="server" /></td>
<td><asp:TextBox ID="txtLoginId" runat="server" /></td></tr>
<tr id="trIcNo" runat="server"><td><asp:Label ID="lblIcNo" runat="server" /></td>
<td><asp:TextBox ID="txtIcNo" runat="server" /></td></tr>
<tr id="trPwdType" runat="server" visible="false"><td><asp:Label ID="lblPwdType" runat="server" Text="Password" /></td>
<td><asp:DropDownList ID="ddlPwdType" runat="server"><asp:ListItem Value="Primary" Text="eSolution password" /><asp:ListItem Value="Secondary" Text="Payslip password" /></asp:DropDownList></td></tr></table>
<asp:HiddenField ID="txtEmpNo" runat="server" />
<asp:Label ID="lblMsg3" runat="server" />
<asp:Label ID="lblMsg" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
<asp:Label ID="lblResult" runat="server" />
<asp:HiddenField ID="hidEmpType" runat="server" />
<asp:HiddenField ID="hidCompany" runat="server" />
<asp:HiddenField ID="hidNRIC" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" Visible="false" />
</form>
</body>
</html>
