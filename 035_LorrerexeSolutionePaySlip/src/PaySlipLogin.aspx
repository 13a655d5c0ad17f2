<%@ Page Language="C#" Inherits="Lorrerex.eSolution.ePaySlip.PaySlipLogin" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>ePaySlip</title>
<script type="text/javascript">
function OpenHTML(n) { if (n == 1) window.open('PaySlipViewer.aspx'); else location.href = 'PaySlipViewer.aspx'; }
function OpenAttachmentNewWindow() { window.open('PaySlipViewer.aspx'); }
function OpenDownload(url) { window.open(url); }
</script>
</head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<h3><asp:Label ID="lblTitle" runat="server" /></h3>
<table>
<tr id="trPassword" runat="server"><td><asp:Label ID="lblPassword" runat="server" Text="Password" /></td>
  <td><input type="hidden" id="hidPassword" runat="server" /><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /> <asp:Label ID="lblPassValid" runat="server" /></td></tr>
<tr id="trCycle" runat="server"><td><asp:Label ID="lblPeriod" runat="server" Text="Period" /></td><td><asp:DropDownList ID="ddlYearMonthCycle" runat="server" /></td></tr>
<tr id="trComp" runat="server"><td><asp:Label ID="Label1" runat="server" Text="Company" /></td>
  <td><asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr>
<tr id="trReportType" runat="server"><td><asp:Label ID="lblType" runat="server" Text="Report" /></td>
  <td><asp:DropDownList ID="ddlReportType" runat="server" OnSelectedIndexChanged="ddlReportType_SelectedIndexChanged" AutoPostBack="true">
    <asp:ListItem Value="1" Text="Pay Slip" /><asp:ListItem Value="2" Text="Pay History" /></asp:DropDownList></td></tr>
<tr id="trBtn" runat="server"><td></td><td><asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="btnPreview_Click" />
  <asp:Button ID="btnPaySlip" runat="server" Text="View" OnClick="btnPaySlip_Click" />
  <asp:HyperLink ID="lnkForgotPwd" runat="server" Text="Forgot password" Visible="false" /></td></tr>
<tr id="trDownload" runat="server"><td></td><td><asp:HyperLink ID="hyDownload" runat="server" /></td></tr>
<tr id="trDisclaimer" runat="server"><td></td><td><asp:Label ID="lblVal" runat="server" /><asp:TextBox ID="txtID" runat="server" />
  <asp:Label ID="lblDisclaimer" runat="server" /> <asp:Button ID="btnAccept" runat="server" Text="Accept" Visible="false" /></td></tr>
</table>
</form>
</body>
</html>
