<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.DutyRoster" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<div id="widgetFilter" runat="server"></div>
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<c0:UiDatePicker ID="dpStartDate" runat="server" />
<c0:UiDatePicker ID="dpEndDate" runat="server" />
<asp:HiddenField ID="hidStartDate" runat="server" />
<asp:HiddenField ID="hidEndDate" runat="server" />
<button id="btnQuery" runat="server" OnServerClick="btnQuery_Click">btnQuery</button>
<div id="dvShift" runat="server"></div>
<asp:DropDownList ID="ddlShift" runat="server" />
<asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
<c0:CustomGridView ID="gvDutyRoster" runat="server" />
</form>
</body>
</html>
