<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Title="Casual Labour" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.BaseView" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/CasualLabour/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<uc:DataFilter ID="ddlGrouping" runat="server" />
<table>
<tr><td><asp:Label ID="lblDate" runat="server" Text="Date" /></td><td><c0:UiDatePicker ID="dpStartDate" runat="server" AutoPostBack="true" OnDateChanged="dpStartDate_DateChanged" /> to <c0:UiDatePicker ID="dpEndDate" runat="server" AutoPostBack="true" OnDateChanged="dpEndDate_DateChanged" /></td></tr>
<tr><td><asp:Label ID="lblEvent" runat="server" Text="Event" /></td><td><asp:DropDownList ID="ddlEvent" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEvent_SelectedIndexChanged" /> <asp:DropDownList ID="ddlShift" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShift_SelectedIndexChanged" /></td></tr>
<tr id="trStatus" runat="server"><td>Status</td><td><asp:DropDownList ID="ddlStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" /></td></tr>
<tr><td>Emp No</td><td><asp:TextBox ID="txtEmpNo" runat="server" /></td></tr>
</table>
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
<c0:CustomGridView ID="gvView" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCommand="gvView_RowCommand" OnRowDataBound="gvView_RowDataBound" OnRowDeleting="gvView_RowDeleting" />
<uc:CustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<asp:Label ID="lblSupRemark" runat="server" Visible="false" Text="Reason" /> <asp:TextBox ID="txtSupRemark" runat="server" Visible="false" />
<asp:Button ID="btnSave" runat="server" Visible="false" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnSubmit" runat="server" Visible="false" Text="Submit" OnClick="btnSubmit_Click" />
<asp:Button ID="btnReSubmit" runat="server" Visible="false" Text="Resubmit" OnClick="btnReSubmit_Click" />
<asp:Button ID="btnDelete" runat="server" Visible="false" Text="Withdraw" OnClick="btnDelete_Click" />
<asp:Button ID="btnApprove" runat="server" Visible="false" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Visible="false" Text="Reject" OnClick="btnReject_Click" />
<br /><asp:Label ID="lblEvent2" runat="server" Visible="false" Text="Move to event" /> <asp:DropDownList ID="ddlEvent2" runat="server" Visible="false" /> <asp:Button ID="btnEvent2" runat="server" Visible="false" Text="Move" OnClick="btnEvent2_Click" />
</asp:Content>
