<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.BaseReport" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/CasualLabour/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<table>
<tr id="trReport" runat="server"><td><asp:Label ID="lblReport" runat="server" Text="Report" /></td><td><asp:DropDownList ID="ddlReport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" /></td></tr>
<tr id="trGrouping" runat="server"><td colspan="2"><uc:DataFilter ID="ddlGrouping" runat="server" /></td></tr>
<tr id="trDateRange" runat="server"><td><asp:Label ID="lblDateRange" runat="server" Text="Date" /></td><td><c0:UiDatePicker ID="dpStartDate" runat="server" AutoPostBack="true" /> to <c0:UiDatePicker ID="dpEndDate" runat="server" AutoPostBack="true" /></td></tr>
<tr id="trWeek" runat="server"><td><asp:Label ID="lblWeek" runat="server" Text="Week" /></td><td><asp:DropDownList ID="ddlWeek" runat="server" /></td></tr>
<tr id="trEvent" runat="server"><td><asp:Label ID="lblEvent" runat="server" Text="Event" /></td><td><asp:DropDownList ID="ddlEvent" runat="server" /></td></tr>
<tr id="trInCostCertres" runat="server"><td><asp:Label ID="lblCostCentre" runat="server" Text="Cost Centre" /></td><td><c0:BaseUiMultiSelect ID="uiCostCentres" runat="server" /></td></tr>
<tr id="trFreeTextFilter" runat="server"><td><asp:Label ID="lblFreeTextFilter" runat="server" /></td><td><asp:TextBox ID="txtFreeTextFilter" runat="server" /></td></tr>
<tr id="trEmpType" runat="server"><td><asp:Label ID="lblEmpType" runat="server" Text="Emp Type" /></td><td><asp:DropDownList ID="ddlEmpType" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="INT" Text="INT" /><asp:ListItem Value="EXT" Text="EXT" /></asp:DropDownList></td></tr>
<tr id="trStatus" runat="server"><td><asp:Label ID="lblStatus" runat="server" Text="Status" /></td><td><asp:DropDownList ID="ddlStatus" runat="server" /></td></tr>
<tr id="trFormat" runat="server"><td><asp:Label ID="lblFormat" runat="server" Text="Format" /></td><td><asp:DropDownList ID="ddlReportFormat" runat="server"><asp:ListItem Value="1" Text="PDF" /><asp:ListItem Value="2" Text="Excel" /></asp:DropDownList></td></tr>
</table>
<asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
</form>
</body>
</html>
