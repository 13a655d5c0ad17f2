<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.PromptClearApprovalFlow" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="Approval flows have been set up already." /><br />
<asp:Label ID="Label2" runat="server" Text="Setting them up again clears every claim limit, approver, approval path and employee's approval flow." /><br />
<asp:Label ID="Label3" runat="server" Text="Clear them and set up new approval flows?" /><br />
<asp:Button ID="btnYes" runat="server" Text="Yes" OnClientClick="parent.location.href = 'AppFlowSetup.aspx?repopulate=1'; return false;" /> <a href="MaintainApprovalFlow.aspx" target="_parent">Maintain Approval Flow</a>
</form>
</body>
</html>
