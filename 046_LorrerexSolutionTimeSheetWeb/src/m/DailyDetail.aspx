<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.DailyDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<div id="divHeader" runat="server"></div>
<div id="divBody" runat="server">
<asp:ListView ID="lvTimesheet" runat="server" OnItemDataBound="lvTimesheet_ItemDataBound" OnPreRender="lvTimesheet_PreRender">
<LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
<ItemTemplate>
<input type="hidden" id="hdId" runat="server" value='<%# Eval("ID") %>' />
<input type="hidden" id="hdShift" runat="server" />
<asp:ListView ID="lvTimesheetDetails" runat="server" OnItemDataBound="lvTimesheetDetails_ItemDataBound">
<LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
<ItemTemplate><div id="trItem" runat="server"><span id="lblColumn" runat="server"><%# Eval("Column") %></span>: <span id="lblValue" runat="server"><%# Eval("Text") %></span> <a id="btnViewMap" runat="server" visible="false" href="#">Map</a></div></ItemTemplate>
</asp:ListView>
<button id="btnEdit" runat="server" visible="false">Edit</button>
<button id="btnDetail" runat="server" visible="false">Detail</button>
</ItemTemplate>
</asp:ListView>
</div>
<input type="hidden" id="hidDate" runat="server" />
<input type="hidden" id="hidId" runat="server" />
<input type="hidden" id="hidApproved" runat="server" />
<input type="hidden" id="hidEditable" runat="server" />
<input type="hidden" id="hidEnableAdd" runat="server" />
<input type="hidden" id="hidEnableAmend" runat="server" />
<input type="hidden" id="hidHasRecord" runat="server" />
</form>
</body>
</html>
