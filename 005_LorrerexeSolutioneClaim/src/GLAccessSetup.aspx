<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.GLAccessSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="hidPath" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
Date From <lx:WebDateChooser ID="wdcStartDate" runat="server" />
Date To <lx:WebDateChooser ID="wdcEndDate" runat="server" />
<lx:TSButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
