<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BasePeriodSetup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Period Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<%-- The duty roster's periods (BRIRENEX_PERIOD, category DutyRoster) of a year: Generate makes periods <year><nn> from Start Period
     up to Number of Cycle, each Days Interval long from Start Date; Add makes one; Save writes the listed rows, Delete the ticked. --%>
Year <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
<fieldset><legend>Generate</legend>
Start Date <c0:UiDatePicker ID="dpStartDate" runat="server" />
Start Period <asp:Label ID="lblStartPeriodYear" runat="server" /><asp:TextBox ID="txtStartPeriod" runat="server" Columns="3" />
Days Interval <asp:TextBox ID="txtDaysInterval" runat="server" Columns="3" />
Number of Cycle <asp:TextBox ID="txtLoops" runat="server" Columns="3" />
<asp:Button ID="btnGenerate" runat="server" Text="Generate" OnClick="btnGenerate_Click" />
</fieldset>
<fieldset><legend>Add</legend>
Period <asp:Label ID="lblNewPeriodYear" runat="server" /><asp:TextBox ID="txtNewPeriod" runat="server" Columns="3" />
Date <c0:UiDatePicker ID="dpNewFromDate" runat="server" /> to <c0:UiDatePicker ID="dpNewToDate" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
</fieldset>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnReBind" runat="server" Text="Refresh" OnClick="btnReBind_Click" />
<asp:GridView ID="gvPeriodSetup" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="YEAR" HeaderText="Year" />
<asp:TemplateField HeaderText="Period"><ItemTemplate><asp:Label ID="lblPeriodYear" runat="server" /><asp:TextBox ID="txtPeriod" runat="server" Columns="3" /><asp:HiddenField ID="hidPeriod" runat="server" Value='<%# Eval("PERIOD") %>' /> <asp:Label ID="lblErrPeriod" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Start Date"><ItemTemplate><c0:UiDatePicker ID="dpSubStartDate" runat="server" CssClass="dpSubStartDate" /><asp:HiddenField ID="hidStartDate" runat="server" Value='<%# Eval("START_DATE") %>' /> <asp:Label ID="lblErrStartDate" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="End Date"><ItemTemplate><c0:UiDatePicker ID="dpSubEndDate" runat="server" CssClass="dpSubEndDate" /><asp:HiddenField ID="hidEndDate" runat="server" Value='<%# Eval("END_DATE") %>' /> <asp:Label ID="lblErrEndDate" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Prorate Date" Visible="false"><ItemTemplate><c0:UiDatePicker ID="dpProrateDate" runat="server" CssClass="dpProrateDate" /><asp:HiddenField ID="hidProrateDate" runat="server" Value='<%# Eval("PRORATE_DATE") %>' /> <asp:Label ID="lblErrProrateDate" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
