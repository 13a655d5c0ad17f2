<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.GLInterface" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="hidPath" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
Company <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
Employee <asp:DropDownList ID="ddlEmp" runat="server" DataTextField="NAME" DataValueField="ID" />
Date Range <lx:WebDateChooser ID="wdcStartDate" runat="server" />
to <lx:WebDateChooser ID="wdcEndDate" runat="server" />
<table><tr id="trPayrollPeriod" runat="server"><td>Payroll Period <asp:DropDownList ID="ddlPeriod" runat="server"><asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem><asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem><asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem></asp:DropDownList>
Cycle <asp:DropDownList ID="ddlCycle" runat="server"><asp:ListItem>E</asp:ListItem><asp:ListItem>M</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem></asp:DropDownList></td></tr></table>
<lx:TSButton ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
</form>
</body>
</html>
