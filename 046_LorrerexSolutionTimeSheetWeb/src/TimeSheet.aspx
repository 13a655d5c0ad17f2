<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseTimeSheet" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid" Assembly="Lorrerex.Solution.TimeSheet.Web.Base" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title>
<script type="text/javascript" src="js/TimeSheet.js"></script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
Date <c0:UiDatePicker ID="dpStartDate" runat="server" />
- <c0:UiDatePicker ID="dpEndDate" runat="server" />
<c0:UiDialog ID="uiDialogInfo" runat="server" Url="about:blank" />
<c0:BaseUiDialog ID="uiUpload" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnSendMail" runat="server" Text="Send Mail" OnClick="btnSendMail_Click" Visible="false" />
<asp:Button ID="btnUpload" runat="server" Text="Upload" Visible="false" />
Status <asp:DropDownList ID="ddlStatus" runat="server" />
Filter <asp:DropDownList ID="ddlField" runat="server" />
<asp:DropDownList ID="ddlOperator" runat="server"><asp:ListItem Value="" /><asp:ListItem Value="=" /><asp:ListItem Value="&gt;" /><asp:ListItem Value="&lt;" /><asp:ListItem Value="&gt;=" /><asp:ListItem Value="&lt;=" /><asp:ListItem Value="&lt;&gt;" /></asp:DropDownList>
<asp:TextBox ID="txtValue" runat="server" />
Frozen Columns <asp:DropDownList ID="ddlFrozenColumns" runat="server" />
<asp:HiddenField ID="hidColumns" runat="server" />
<asp:HiddenField ID="hidCollapse" runat="server" />
<div id="ulPanel" runat="server"></div>
<div id="divHrFunction" runat="server" visible="false"><asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" Visible="false" /></div>
<div id="divApprove" runat="server" visible="false">Reason <asp:TextBox ID="txtReason" runat="server" /></div>
<div id="divEmpRemark" runat="server" visible="false"></div>
<div id="divSupRemark" runat="server" visible="false"></div>
<input type="button" id="btnColumn" runat="server" value="Columns" visible="false" />
<input type="button" id="btnRecalculate" runat="server" value="Recalculate" visible="false" />
<input type="button" id="btnReset" runat="server" value="Reset" visible="false" />
<%-- A day opens in the grid's edit form on a double click; its $EDIT column opens its OT requisition, $JOB its job sheet, $TIMING its punches, $EDITLOG its edits (js/TimeSheet.js). --%>
<c1:TimeSheetGrid ID="timesheetGrid" runat="server"><TimeSheetClientEvents GridComplete="gridCompleteLoadedHandler" OndblClickRow="TimeSheetRowEdit"
  BeforeFormSubmit="TimeSheetBeforeSubmit" AfterFormEdtiComplete="TimeSheetSaved" EnterTimingEditing="EnteringTimingEdit" ExitTimingEditing="ExitingTimingEdit"
  DigiInputConstraint="FloatInputControl" EditColumnClick="OtReqColumnClick" JobNoColumnClick="JobNoColumnClick" HistoryColumnClick="TimingColumnClick" EditLogColumnClick="EditLogColumnClick" BeforeSubmitDelete="GridBeforeDelete" /></c1:TimeSheetGrid>
<ts:CustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<ts:DataFilter ID="ddlGrouping" runat="server" EmpDefaultEmpty="false" />
</form>
</body>
</html>
