<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.NewsEditor" %>
<%@ Register TagPrefix="p454" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<lx:TSButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
News <p454:FreeTextBox ID="FreeTextBox1" runat="server" />
</form>
</body>
</html>
