<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseEmpCalendar" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid" Assembly="Lorrerex.Solution.TimeSheet.Web.Base" %>
<!DOCTYPE html>
<html>
<head runat="server"><title></title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<ts:DataFilter ID="ddlGrouping" runat="server" />
Date <c0:UiDatePicker ID="dpStartDate" runat="server" />
to <c0:UiDatePicker ID="dpEndDate" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<%-- BaseEmpCalendar reads cell 2 as the date, writes the day name into cell 3, and saves each row's hidId, txtWorkGroup (GROUP_CODE) and txtShift. --%>
<asp:GridView ID="gvEmployeeCalendar" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvEmployeeCalendar_RowDataBound">
<Columns>
<asp:TemplateField><ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="EMP_NO" HeaderText="Emp No" />
<asp:BoundField DataField="DATE" HeaderText="Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:TemplateField HeaderText="Day" />
<asp:TemplateField HeaderText="Work Group"><ItemTemplate><asp:TextBox ID="txtWorkGroup" runat="server" Text='<%# Eval("GROUP_CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><ItemTemplate><asp:TextBox ID="txtShift" runat="server" Text='<%# Eval("SHIFT") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
