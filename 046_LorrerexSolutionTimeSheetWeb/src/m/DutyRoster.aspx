<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.m.DutyRoster" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
<div id="widgetFilter" runat="server"></div>
Employee <asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
Date <c0:UiDatePicker ID="dpStartDate" runat="server" /> - <c0:UiDatePicker ID="dpEndDate" runat="server" />
<asp:HiddenField ID="hidStartDate" runat="server" />
<asp:HiddenField ID="hidEndDate" runat="server" />
<button id="btnQuery" runat="server" OnServerClick="btnQuery_Click">Query</button>
<div id="dvShift" runat="server">Shift <asp:DropDownList ID="ddlShift" runat="server" />
<asp:Button ID="btnProcess" runat="server" Text="Process" OnClick="btnProcess_Click" /></div>
<c0:CustomGridView ID="gvDutyRoster" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date"><ItemTemplate><asp:HiddenField ID="hidDate" runat="server" Value='<%# Eval("DATE", "{0:yyyy-MM-dd}") %>' /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:HiddenField ID="hidIsFound" runat="server" Value='<%# Eval("IS_FOUND") %>' /><asp:HiddenField ID="hidOtReqId" runat="server" /><%# Eval("DATE", "{0:dd/MM/yyyy ddd}") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><ItemTemplate><asp:HiddenField ID="hidWorkGroup" runat="server" Value='<%# Eval("WORKGROUP") %>' /><asp:HiddenField ID="hidEmpWorkGroup" runat="server" Value='<%# Eval("EMP_WORKGROUP") %>' /><asp:HiddenField ID="hidShift" runat="server" Value='<%# Eval("SHIFT") %>' /><asp:HiddenField ID="hidLeave" runat="server" Value='<%# Eval("LV") %>' /><asp:DropDownList ID="ddlCalendarShift" runat="server" /> <%# Eval("SHIFT_DESC") %></ItemTemplate></asp:TemplateField>
</Columns>
</c0:CustomGridView>
</asp:Content>
