<%-- The mobile landing page (013's SolutionProcess.LoadMobilePage): the desktop ViewEvent page, no mobile one exists. --%>
<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.BaseViewEvent" Title="Event" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/CasualLabour/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<uc:DataFilter ID="ddlGrouping" runat="server" />
<table>
<tr><td><asp:Label ID="lblDate" runat="server" Text="Date" /></td><td><c0:UiDatePicker ID="dpStartDate" runat="server" AutoPostBack="true" /> to <c0:UiDatePicker ID="dpEndDate" runat="server" AutoPostBack="true" /></td></tr>
<tr><td><asp:Label ID="lblEventName" runat="server" Text="Event Title" /></td><td><asp:TextBox ID="txtEventName" runat="server" /></td></tr>
<tr id="trStatus" runat="server"><td>Status</td><td><asp:DropDownList ID="ddlStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" /></td></tr>
</table>
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<c0:CustomGridView ID="gvView" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowCommand="gvView_RowCommand" OnRowDataBound="gvView_RowDataBound" OnRowDeleting="gvView_RowDeleting" />
<uc:CustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<asp:Label ID="lblSupRemark" runat="server" Text="Reason" Visible="false" /> <asp:TextBox ID="txtSupRemark" runat="server" Visible="false" />
<asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" Visible="false" />
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" Visible="false" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" Visible="false" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" Visible="false" />
</asp:Content>
