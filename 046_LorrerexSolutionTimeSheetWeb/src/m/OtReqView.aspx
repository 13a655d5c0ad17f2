<%@ Page ClientIDMode="Static" Title="OT Requisition" Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.OtReqView" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<asp:HiddenField ID="hidSelectedEmp" runat="server" />
<div id="divSwitch" runat="server">
<asp:LinkButton ID="btnDay" runat="server" Text="Day" OnClick="btnDay_Click" />
<asp:LinkButton ID="btnList" runat="server" Text="List" OnClick="btnList_Click" />
</div>
<div id="divEmp" runat="server"><asp:Label ID="lblEmployee" runat="server" Text="Employee" /> <asp:DropDownList ID="ddlEmployee" runat="server" /></div>
<asp:Label ID="lblDateRange" runat="server" Text="Date" /> <c0:UiDatePicker ID="dpStartDate" runat="server" /> - <c0:UiDatePicker ID="dpEndDate" runat="server" />
<asp:Label ID="lblStatus" runat="server" Text="Status" /> <asp:DropDownList ID="ddlStatus" runat="server" />
<asp:Button ID="btnAction" runat="server" Text="Search" OnClick="btnAction_Click" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'Search'}&quot;); return false;" />
<input type="checkbox" id="chkAll" runat="server" /> <asp:Label ID="lblPendingRecord" runat="server" />
<asp:ListView ID="lvOtReq" runat="server" OnItemDataBound="lvOtReq_ItemDataBound" OnPreRender="lvOtReq_PreRender">
<LayoutTemplate><table><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr>
<td><input type="checkbox" id="chkRow" runat="server" /><input type="hidden" id="hdId" runat="server" value='<%# Eval("Id") %>' /></td>
<td><%# Eval("EmpNo") %></td>
<td><asp:HiddenField ID="hidDate" runat="server" Value='<%# Eval("Date", "{0:dd/MM/yyyy}") %>' /><%# Eval("Date", "{0:dd/MM/yyyy}") %></td>
<td><asp:HiddenField ID="hidWorkGroup" runat="server" Value='<%# Eval("WorkGroup") %>' /><asp:HiddenField ID="hidShift" runat="server" Value='<%# Eval("Shift") %>' /><asp:Label ID="lblShift" runat="server" Text='<%# Eval("Shift") %>' /></td>
<td><asp:HiddenField ID="hidStatus" runat="server" Value='<%# Eval("Status") %>' /><%# SetTimeSheetApprovalStatus(Eval("Status").ToString()) %></td>
</tr></ItemTemplate>
</asp:ListView>
<asp:LinkButton ID="btnWithdraw" runat="server" Text="Withdraw" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'withdraw'}&quot;); return false;" />
<asp:LinkButton ID="btnApprove" runat="server" Text="Approve" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'approve'}&quot;); return false;" />
<asp:LinkButton ID="btnReject" runat="server" Text="Reject" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'reject'}&quot;); return false;" />
</asp:Content>
