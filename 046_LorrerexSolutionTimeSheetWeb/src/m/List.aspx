<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.List" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<button id="btnDay" runat="server" OnServerClick="btnDay_Click">Day</button>
<button id="btnList" runat="server" OnServerClick="btnList_Click">List</button>
<button id="btnEmp" runat="server" OnServerClick="btnEmp_ServerClick">Employee</button>
<input type="hidden" id="widgetState" runat="server" />
<div id="widgetFilter" runat="server"></div>
<div id="divEmp" runat="server">Employee <asp:DropDownList ID="ddlEmp" runat="server" /></div>
Date <c0:UiDatePicker ID="dpStartDate" runat="server" /> - <c0:UiDatePicker ID="dpEndDate" runat="server" />
Status <asp:DropDownList ID="ddlStatus" runat="server" />
<asp:Label ID="lblPendingRecord" runat="server" />
<asp:Button ID="btnAction" runat="server" ClientIDMode="Static" Text="Search" OnClick="btnAction_Click" OnClientClick="__doPostBack('btnAction', &quot;{'Action':'Search'}&quot;); return false;" />
<asp:ListView ID="lvTimesheet" runat="server" OnItemDataBound="lvTimesheet_ItemDataBound" OnPreRender="lvTimesheet_PreRender">
<LayoutTemplate><table><tr id="itemPlaceholder" runat="server"></tr></table></LayoutTemplate>
<ItemTemplate><tr>
<td><input type="hidden" id="hdId" runat="server" value='<%# Eval("ID") %>' /><%# Eval("DATE", "{0:dd/MM/yyyy}") %></td>
<td><input type="hidden" id="hdShift" runat="server" value='<%# Eval("SHIFT") %>' /><asp:Label ID="lblShift" runat="server" /></td>
<td><asp:ListView ID="lvTimesheetDetails" runat="server"><LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate><ItemTemplate><div><%# Eval("Text") %>: <%# Eval("Value") %></div></ItemTemplate></asp:ListView></td>
<td><%# SetApprovalStatus(Eval("STATUS").ToString()) %></td>
</tr></ItemTemplate>
</asp:ListView>
</asp:Content>
