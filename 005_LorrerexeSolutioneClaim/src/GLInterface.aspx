<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.GLInterface" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="hidPath" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlEmp" runat="server" DataTextField="NAME" DataValueField="ID" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<table><tr id="trPayrollPeriod" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlPeriod" runat="server" />
<asp:DropDownList ID="ddlCycle" runat="server" />
<lx:TSButton ID="btnExport" runat="server" OnClick="btnExport_Click" />
</form>
</body>
</html>
