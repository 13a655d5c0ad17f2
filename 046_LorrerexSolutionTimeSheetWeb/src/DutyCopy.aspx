<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseDutyCopy" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid" Assembly="Lorrerex.Solution.TimeSheet.Web.Base" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Duty Copy</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<ts:DataFilter ID="ddlGrouping" runat="server" />
<table>
<tr><td>Copy From</td><td><asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:RadioButtonList ID="rblOrderBy" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblOrderBy_SelectedIndexChanged"><asp:ListItem Value="EmpNo" Selected="True">Emp No</asp:ListItem><asp:ListItem Value="EmpName">Name</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>Date</td><td><c0:UiDatePicker ID="dpFromDate" runat="server" AutoPostBack="true" OnDateChanged="dpFromDate_DateChanged" /> - <c0:UiDatePicker ID="dpToDate" runat="server" AutoPostBack="true" OnDateChanged="dpToDate_DateChanged" /></td></tr>
<tr><td>Copy To</td><td><c0:UiDatePicker ID="dpStartDate" runat="server" AutoPostBack="true" OnDateChanged="dpStartDate_DateChanged" /> - <asp:TextBox ID="txtEndDate" runat="server" ToolTip="End Date" /></td></tr>
</table>
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
<asp:GridView ID="gvEmp" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkAll_Changed" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="valEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Work Group"><ItemTemplate><asp:Label ID="valWorkGroup" runat="server" Text='<%# Eval("WORKGROUP") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:Label ID="lblMsg" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
