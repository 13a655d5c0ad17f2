<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Transfer" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<table id="tbControl" runat="server"><tr><td></td></tr></table>
Date Range <lx:WebDateChooser ID="wdcStartDate" runat="server" />
to <lx:WebDateChooser ID="wdcEndDate" runat="server" />
Year <asp:DropDownList ID="ddlYear" runat="server" />
Period <asp:DropDownList ID="ddlPeriod" runat="server"><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList>
Cycle <asp:DropDownList ID="ddlCycle" runat="server"><asp:ListItem>E</asp:ListItem><asp:ListItem>M</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem></asp:DropDownList>
<lx:TSButton ID="btnProcess" runat="server" Text="Transfer" OnClick="btnProcess_Click" />
</form>
</body>
</html>
