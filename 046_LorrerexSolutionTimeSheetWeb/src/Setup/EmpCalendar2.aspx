<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseEmpCalendar2" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Calendar by Day</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<%-- The selected employees' calendar days (EMP_CLD) of the date, listed again when the employee filter changes; Save writes the ticked rows' work group and shift. --%>
<ts:DataFilter ID="ddlGrouping" runat="server" />
Date <c0:UiDatePicker ID="dpDate" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:GridView ID="gvEmployeeCalendar" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvEmployeeCalendar_RowDataBound">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="EMP_NO" HeaderText="Emp No" />
<asp:BoundField DataField="DATE" HeaderText="Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:TemplateField HeaderText="Work Group"><ItemTemplate><asp:TextBox ID="txtWorkGroup" runat="server" Text='<%# Eval("GROUP_CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><ItemTemplate><asp:TextBox ID="txtShift" runat="server" Text='<%# Eval("SHIFT") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
