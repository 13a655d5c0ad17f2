<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseJobEmp" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Job Employee Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
<form id="form1" runat="server">
<ts:DataFilter ID="ddlGrouping" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<%-- Each employee's jobs (the job_no_key category, else JO) and activities (activity_no_key, else AC); Save replaces the chosen ones. --%>
<c0:BaseCustomGridView ID="gvEmp" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowDataBound="gvEmp_RowDataBound">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate><%# Eval("EMP_NAME") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Job No"><ItemTemplate><c0:UiMultiSelect ID="uiMultiSelectJobNo" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Activity No"><ItemTemplate><c0:UiMultiSelect ID="uiMultiSelectActivityNo" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns>
</c0:BaseCustomGridView>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
