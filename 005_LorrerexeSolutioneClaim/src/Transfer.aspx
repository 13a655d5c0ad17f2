<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Transfer" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<table id="tbControl" runat="server"><tr><td></td></tr></table>
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:DropDownList ID="ddlYear" runat="server" />
<asp:DropDownList ID="ddlPeriod" runat="server" />
<asp:DropDownList ID="ddlCycle" runat="server" />
<lx:TSButton ID="btnProcess" runat="server" OnClick="btnProcess_Click" />
</form>
</body>
</html>
