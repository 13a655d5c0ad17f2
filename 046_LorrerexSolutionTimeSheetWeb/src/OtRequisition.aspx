<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseOtRequisition" %>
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
<ts:DataFilter ID="ddlGrouping" runat="server" EmpDefaultEmpty="false" />
Date <c0:UiDatePicker ID="StartDate" runat="server" />
- <c0:UiDatePicker ID="EndDate" runat="server" />
Status <asp:DropDownList ID="ddlStatus" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnWithdraw" runat="server" Text="Withdraw" Visible="false" OnClick="btnWithdraw_Click" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" Visible="false" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" Visible="false" OnClick="btnReject_Click" />
Reason <asp:TextBox ID="txtReason" runat="server" />
<asp:HiddenField ID="hidID" runat="server" />
<c1:OtReqGrid ID="reqGrid" runat="server"><ClientEvents OnSelectRow="OtReqSelectRow" OnSelectAll="OtReqSelectRow" /></c1:OtReqGrid>
<ts:CustomPager ID="pager" runat="server" />
<c0:BaseUiDialog ID="dialogEdit" runat="server" />
</form>
</body>
</html>
