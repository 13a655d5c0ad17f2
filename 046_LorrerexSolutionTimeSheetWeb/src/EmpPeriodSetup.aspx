<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseEmpPeriodSetup" Title="Employee Period Setup" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
<%-- Add gives each selected employee the picked periods (Period Setup's DutyRoster periods) with the work group and shift;
     a row's work group lists that work group's weekly shifts in its row. --%>
<ts:DataFilter ID="ddlGrouping" runat="server" />
Year <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
Period <c0:BaseUiMultiSelect ID="ddlPeriod" runat="server" />
Work Group <asp:DropDownList ID="ddlWorkGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlWorkGroup_SelectedIndexChanged" />
Shift <asp:DropDownList ID="ddlShift" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:GridView ID="gvEmpPeriodSetup" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:HiddenField ID="hidPeriod" runat="server" Value='<%# Eval("PERIOD") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Period"><ItemTemplate><asp:Label ID="lblPeriod" runat="server" /><asp:HiddenField ID="hidFrom" runat="server" Value='<%# Eval("START_DATE") %>' /><asp:HiddenField ID="hidTo" runat="server" Value='<%# Eval("END_DATE") %>' /><asp:HiddenField ID="hidProrate" runat="server" Value='<%# Eval("PRORATE_DATE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><ItemTemplate><asp:DropDownList ID="ddlShift" runat="server" /><asp:HiddenField ID="hidShift" runat="server" Value='<%# Eval("SHIFT") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Work Group"><ItemTemplate><asp:DropDownList ID="ddlWorkGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNewWorkGroup_SelectedIndexChanged" /><asp:HiddenField ID="hidWorkGroup" runat="server" Value='<%# Eval("WORKGROUP") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="OT Min"><ItemTemplate><asp:TextBox ID="txtOtMin" runat="server" Columns="5" /><asp:HiddenField ID="hidOtMin" runat="server" Value='<%# Eval("OT_MIN") %>' /> <asp:Label ID="lblErrOtMin" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<ts:CustomPager ID="pager" runat="server" OnPageChanged="pager_PageChanged" />
</asp:Content>
