<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.View" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<div id="divSwitch" runat="server">
<asp:LinkButton ID="btnDay" runat="server" Text="Day" OnClick="btnDay_Click" />
<asp:LinkButton ID="btnList" runat="server" Text="List" OnClick="btnList_Click" />
<asp:LinkButton ID="btnEmp" runat="server" Text="Employee" Visible="false" OnClick="btnEmp_Click" />
</div>
<div id="divEmp" runat="server"><asp:Label ID="lblEmployee" runat="server" Text="Employee" /> <asp:DropDownList ID="ddlEmp" runat="server" /></div>
<asp:Label ID="lblYearMonthDateRange" runat="server" />
<asp:CheckBox ID="chkYearMonthDateRange" runat="server" OnCheckedChanged="chkYearMonthDateRange_CheckedChanged" AutoPostBack="true" />
<table><tr id="trYearMonth" runat="server"><td><asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlMonth" runat="server" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" AutoPostBack="true" /></td></tr>
<tr id="trDateRange" runat="server"><td><c0:UiDatePicker ID="dpStartDate" runat="server" /> - <c0:UiDatePicker ID="dpEndDate" runat="server" /></td></tr></table>
<asp:Label ID="lblStatus" runat="server" Text="Status" /> <asp:DropDownList ID="ddlStatus" runat="server" />
<asp:Button ID="btnAction" runat="server" ClientIDMode="Static" Text="Search" OnClick="btnAction_Click" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'Search'}&quot;); return false;" />
<input type="checkbox" id="chkAll" runat="server" />
<asp:Label ID="lblPendingRecord" runat="server" />
<asp:ListView ID="lvTimesheet" runat="server" OnItemDataBound="lvTimesheet_ItemDataBound" OnPreRender="lvTimesheet_PreRender">
<LayoutTemplate><table><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr>
<td><input type="checkbox" id="chkRow" runat="server" /><input type="hidden" id="hdId" runat="server" value='<%# Eval("ID") %>' /></td>
<td><%# Eval("DATE", "{0:dd/MM/yyyy}") %></td>
<td><input type="hidden" id="hdShift" runat="server" value='<%# Eval("SHIFT") %>' /><asp:Label ID="lblShift" runat="server" /></td>
<td><input type="hidden" id="hdLtHrs" runat="server" value='<%# Eval("LT_HRS") %>' /><input type="hidden" id="hdUtHrs" runat="server" value='<%# Eval("UT_HRS") %>' /><input type="hidden" id="hdOt1" runat="server" /><input type="hidden" id="hdOt2" runat="server" /><input type="hidden" id="hdOt3" runat="server" /><asp:Label ID="lblHrs1" runat="server" /> <asp:Label ID="lblHrs2" runat="server" /></td>
<td><%# SetApprovalStatus(Eval("STATUS").ToString()) %></td>
</tr></ItemTemplate>
</asp:ListView>
<asp:LinkButton ID="btnApprove" runat="server" Text="Approve" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'approve'}&quot;); return false;" />
<asp:LinkButton ID="btnReject" runat="server" Text="Reject" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'reject'}&quot;); return false;" />
</asp:Content>
