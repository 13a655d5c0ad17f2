<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ClaimPolicy" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<asp:Literal ID="litPolicyMsg" runat="server" />
</form>
</body>
</html>
