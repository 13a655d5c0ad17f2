<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Admin.PolicyEditor2" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
Claim Policy <textarea id="ftxtPolicy" runat="server"></textarea>
<lx:TSButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
