<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseTimeSheet" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid" Assembly="Lorrerex.Solution.TimeSheet.Web.Base" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<c0:BaseUiDatePicker ID="dpStartDate" runat="server" />
<c0:BaseUiDatePicker ID="dpEndDate" runat="server" />
<c0:BaseUiDialog ID="uiDialogInfo" runat="server" />
<c0:BaseUiDialog ID="uiUpload" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="btnQuery" OnClick="btnQuery_Click" />
<asp:Button ID="btnSendMail" runat="server" Text="btnSendMail" OnClick="btnSendMail_Click" />
<asp:Button ID="btnImport" runat="server" Text="btnImport" OnClick="btnImport_Click" />
<asp:Button ID="btnUpload" runat="server" Text="btnUpload" />
<asp:DropDownList ID="ddlStatus" runat="server" />
<asp:DropDownList ID="ddlField" runat="server" />
<asp:DropDownList ID="ddlOperator" runat="server" />
<asp:DropDownList ID="ddlFrozenColumns" runat="server" />
<asp:HiddenField ID="hidColumns" runat="server" />
<asp:HiddenField ID="hidCollapse" runat="server" />
<div id="ulPanel" runat="server"></div>
<div id="divHrFunction" runat="server"></div>
<div id="divApprove" runat="server"></div>
<div id="divEmpRemark" runat="server"></div>
<div id="divSupRemark" runat="server"></div>
<input type="button" id="btnColumn" runat="server" value="btnColumn" />
<input type="button" id="btnRecalculate" runat="server" value="btnRecalculate" />
<input type="button" id="btnReset" runat="server" value="btnReset" />
<asp:TextBox ID="txtValue" runat="server" />
<asp:TextBox ID="txtReason" runat="server" />
<c1:TimeSheetGrid ID="timesheetGrid" runat="server" />
<ts:CustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<ts:DataFilter ID="ddlGrouping" runat="server" />
</form>
</body>
</html>
