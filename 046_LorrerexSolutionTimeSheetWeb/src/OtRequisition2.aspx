<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseOtRequisition2" Title="OT Requisition" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid" Assembly="Lorrerex.Solution.TimeSheet.Web.Base" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<ts:DataFilter ID="ddlGrouping" runat="server" EmpDefaultEmpty="false" />
Date <c0:UiDatePicker ID="StartDate" runat="server" /> - <c0:UiDatePicker ID="EndDate" runat="server" />
Status <asp:DropDownList ID="ddlStatus" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<div id="divWithdraw" runat="server" visible="false"><asp:Button ID="btnWithdraw" runat="server" Text="Withdraw" OnClick="btnWithdraw_Click" /></div>
<div id="divApprove" runat="server" visible="false">Reason <asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" /></div>
<asp:HiddenField ID="hidID" runat="server" />
<c1:OtReq2Grid ID="reqGrid" runat="server" />
<ts:CustomPager ID="pager" runat="server" OnPageChanged="pager_PageChanged" />
<c0:BaseUiDialog ID="dialogEdit" runat="server" />
</asp:Content>
