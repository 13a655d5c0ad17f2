<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Web.Controls.DateSelect.BaseDateSelect" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%-- 052's date list: a date and time range with week days generates the rows of gvData; tempGV holds its six leading columns. --%>
<div id="dvSelection" runat="server">
    <div id="DatePicker" runat="server"><asp:Label ID="lblDateRange" runat="server" Text="Date" /> <lw:BaseUiDatePicker ID="uiStartDate" runat="server" /> - <lw:BaseUiDatePicker ID="uiEndDate" runat="server" /></div>
    <div id="TimePicker" runat="server"><asp:Label ID="lblTimeRange" runat="server" Text="Time" /> <lw:BaseCustomTextBox ID="txtStartTime" runat="server" /> - <lw:BaseCustomTextBox ID="txtEndTime" runat="server" /></div>
    <asp:Label ID="lblRecurring" runat="server" Text="Recurring" />
    <asp:CheckBox ID="chkMon" runat="server" Text="Mon" /><asp:CheckBox ID="chkTue" runat="server" Text="Tue" /><asp:CheckBox ID="chkWed" runat="server" Text="Wed" />
    <asp:CheckBox ID="chkThu" runat="server" Text="Thu" /><asp:CheckBox ID="chkFri" runat="server" Text="Fri" /><asp:CheckBox ID="chkSat" runat="server" Text="Sat" /><asp:CheckBox ID="chkSun" runat="server" Text="Sun" />
</div>
<asp:Button ID="btnGenerate" runat="server" Text="Generate" OnClick="btnGenerate_Click" />
<asp:GridView ID="gvData" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvData_RowDataBound" OnRowCommand="gvData_RowCommand" />
<asp:GridView ID="tempGV" runat="server" AutoGenerateColumns="false" Visible="false">
    <Columns>
        <asp:TemplateField><HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" Text="Add" CommandName="Insert" /></HeaderTemplate>
            <ItemTemplate><asp:CheckBox ID="chkID" runat="server" Checked="true" /><asp:HiddenField ID="hidID" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Date"><ItemTemplate><lw:BaseUiDatePicker ID="uiDate" runat="server" CssClass="uiDate" Text='<%# Eval("DATE") %>' /><asp:Label ID="lblDate" runat="server" Text='<%# Eval("DATE") %>' /></ItemTemplate></asp:TemplateField>
        <asp:BoundField HeaderText="Day" DataField="DAY" />
        <asp:TemplateField HeaderText="Start"><ItemTemplate><lw:BaseCustomTextBox ID="CustomTextBox1" runat="server" Text='<%# Eval("STARTTIME") %>' /><asp:Label ID="lblStartTime" runat="server" Text='<%# Eval("STARTTIME") %>' /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="End"><ItemTemplate><lw:BaseCustomTextBox ID="CustomTextBox2" runat="server" Text='<%# Eval("ENDTIME") %>' /><asp:Label ID="lblEndTime" runat="server" Text='<%# Eval("ENDTIME") %>' /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Hours"><ItemTemplate><lw:BaseCustomTextBox ID="CustomTextBox3" runat="server" Text='<%# Eval("HOUR") %>' /><asp:Label ID="lblHour" runat="server" Text='<%# Eval("HOUR") %>' /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
