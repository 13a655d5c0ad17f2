<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseDutyCopy" %>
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
<asp:DropDownList ID="ddlEmployee" runat="server" />
<c0:BaseUiDatePicker ID="dpFromDate" runat="server" />
<c0:BaseUiDatePicker ID="dpToDate" runat="server" />
<c0:BaseUiDatePicker ID="dpStartDate" runat="server" />
<asp:TextBox ID="txtEndDate" runat="server" />
<asp:RadioButtonList ID="rblOrderBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblOrderBy_SelectedIndexChanged" />
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
<asp:GridView ID="gvEmp" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="valEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Work Group"><ItemTemplate><asp:Label ID="valWorkGroup" runat="server" Text='<%# Eval("WORKGROUP") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:Label ID="lblMsg" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
