<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseBatchApprove" %>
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
<ts:DataFilter ID="ddlGrouping" runat="server" />
Date <c0:UiDatePicker ID="dpStartDate" runat="server" />
to <c0:UiDatePicker ID="dpEndDate" runat="server" />
<ul>
<li id="liStatus" runat="server" visible="false">Status <c0:BaseUiMultiSelect ID="uimsStatus" runat="server" /></li>
<li id="liQuery" runat="server" visible="false">Query <asp:DropDownList ID="ddlQuery" runat="server" DataTextField="QueryName" DataValueField="QueryName" /></li>
<li id="liOptions" runat="server" visible="false"><asp:CheckBox ID="chkOdd" runat="server" Text="Odd" /><asp:CheckBox ID="chkLeave" runat="server" Text="Leave" /><asp:CheckBox ID="chkOff" runat="server" Text="Off" /></li>
</ul>
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<asp:Button ID="btnReset" runat="server" Text="Reset" Visible="false" OnClick="btnReset_Click" />
<c0:BaseCustomGridView ID="gv" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowDataBound="gv_RowDataBound" />
</form>
</body>
</html>
