<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.TimeSheetView" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Time Sheet</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:Label ID="lblEmployee" runat="server" Text="Employee" /> <asp:TextBox ID="txtEmpNo" runat="server" />
<asp:Label ID="lblDateRange" runat="server" Text="Date" /> <c0:UiDatePicker ID="dpStartDate" runat="server" /> - <c0:UiDatePicker ID="dpEndDate" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<p><asp:Label ID="lblDetails" runat="server" /></p>
<c0:CustomGridView ID="gvTimeSheet" runat="server" OnRowDataBound="gvTimeSheet_RowDataBound" />
</form>
</body>
</html>
