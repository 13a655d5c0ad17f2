<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseShiftSchedule" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Shift Schedule</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<%-- Process posts back as btnProcess, then once per selected employee as btnRun while hidRun is 1 (Page_Load tells them by __EVENTTARGET). --%>
<script type="text/javascript">
function HighlightRow(rows) { }
window.onload = function () { if (document.getElementById('<%= hidRun.ClientID %>').value == '1') __doPostBack('<%= btnRun.ClientID %>', ''); };
</script>
<ts:DataFilter ID="ddlGrouping" runat="server" />
Date <c0:UiDatePicker ID="dpStartDate" runat="server" /> to <c0:UiDatePicker ID="dpEndDate" runat="server" />
<div id="divBlankSchedule" runat="server" visible="false"><asp:CheckBox ID="chkBlankWorkGroup" runat="server" Text="Blank work group" /> <asp:CheckBox ID="chkBlankPattern" runat="server" Text="Blank pattern" /></div>
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnProcess" runat="server" Text="Process" OnClientClick="__doPostBack(this.id, ''); return false;" />
<asp:Button ID="btnRun" runat="server" Text="Run" style="display:none" />
<asp:HiddenField ID="hidRun" runat="server" /><asp:HiddenField ID="hidIndex" runat="server" />
<div id="divProgressBar" runat="server"></div>
<asp:Label ID="lblStatus" runat="server" />
<c0:BaseCustomGridView ID="gvEmp" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowDataBound="gvEmp_RowDataBound">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate><%# Eval("EMP_NAME") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Work Group"><ItemTemplate><asp:TextBox ID="txtWorkGroup" runat="server" Text='<%# Eval("WORKGROUP") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift Pattern"><ItemTemplate><asp:TextBox ID="txtPatternCode" runat="server" Text='<%# Eval("PATTERN_CODE") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</c0:BaseCustomGridView>
<ts:CustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
