<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseDutyRoster" %>
<%@ Register TagPrefix="ts" TagName="DataFilter" Src="~/TimeSheet/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="ts" TagName="CustomPager" Src="~/TimeSheet/Controls/CustomPager.ascx" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Duty Roster</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<ts:DataFilter ID="ddlGrouping" runat="server" />
<%-- The date range, or with cal_select_week the week (a DutyRoster period of Period Setup); a row's Edit gives each day's shift list, Update saves the changed days. --%>
<table>
<tr id="trDateRange" runat="server"><td>Date</td><td><c0:UiDatePicker ID="dpStartDate" runat="server" /> to <c0:UiDatePicker ID="dpEndDate" runat="server" /></td></tr>
<tr id="trWeek" runat="server" visible="false"><td>Week</td><td><asp:DropDownList ID="ddlWeek" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlWeek_SelectedIndexChanged" /></td></tr>
</table>
<asp:Button ID="btnSearch" runat="server" Text="Query" OnClick="btnSearch_Click" />
<asp:Button ID="btnReBind" runat="server" Text="Refresh" OnClick="btnReBind_Click" style="display:none" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" Visible="false" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" Visible="false" />
<asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" Visible="false" />
<c0:BaseCustomGridView ID="gvDutyRoster" runat="server" AutoGenerateColumns="false" OnRowEditing="gvDutyRoster_RowEditing" OnRowUpdating="gvDutyRoster_RowUpdating" OnRowCancelingEdit="gvDutyRoster_RowCancelingEdit">
<Columns>
<asp:TemplateField Visible="false"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Status"><ItemTemplate><%# Eval("STATUS") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Department"><ItemTemplate><%# Eval("MAPFIELD1_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Section"><ItemTemplate><%# Eval("MAPFIELD2_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Occupation"><ItemTemplate><%# Eval("OCCUPATION_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate><%# Eval("EMP_NAME") %><asp:HiddenField ID="hidWorkGroup" runat="server" Value='<%# Eval("WORKGROUP") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay1" runat="server" Text='<%# FormatDate(Eval("DAY1")) %>' Visible="false" /><asp:Label ID="lblShift1" runat="server" /> <asp:Label ID="lblLocation1" runat="server" /><asp:HiddenField ID="hidHour1" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay1" runat="server" Text='<%# FormatDate(Eval("DAY1")) %>' Visible="false" /><asp:Label ID="lblId1" runat="server" Visible="false" /><asp:Label ID="valWorkGroup1" runat="server" Visible="false" /><asp:Label ID="valShift1" runat="server" Visible="false" /><asp:Label ID="valWorkCode1" runat="server" Visible="false" /><asp:Label ID="valLocation1" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift1" runat="server" /> <asp:DropDownList ID="ddlLocation1" runat="server" /><asp:HiddenField ID="hidOtDay1" runat="server" /><asp:HiddenField ID="hidHour1" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours1" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay2" runat="server" Text='<%# FormatDate(Eval("DAY2")) %>' Visible="false" /><asp:Label ID="lblShift2" runat="server" /> <asp:Label ID="lblLocation2" runat="server" /><asp:HiddenField ID="hidHour2" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay2" runat="server" Text='<%# FormatDate(Eval("DAY2")) %>' Visible="false" /><asp:Label ID="lblId2" runat="server" Visible="false" /><asp:Label ID="valWorkGroup2" runat="server" Visible="false" /><asp:Label ID="valShift2" runat="server" Visible="false" /><asp:Label ID="valWorkCode2" runat="server" Visible="false" /><asp:Label ID="valLocation2" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift2" runat="server" /> <asp:DropDownList ID="ddlLocation2" runat="server" /><asp:HiddenField ID="hidOtDay2" runat="server" /><asp:HiddenField ID="hidHour2" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours2" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay3" runat="server" Text='<%# FormatDate(Eval("DAY3")) %>' Visible="false" /><asp:Label ID="lblShift3" runat="server" /> <asp:Label ID="lblLocation3" runat="server" /><asp:HiddenField ID="hidHour3" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay3" runat="server" Text='<%# FormatDate(Eval("DAY3")) %>' Visible="false" /><asp:Label ID="lblId3" runat="server" Visible="false" /><asp:Label ID="valWorkGroup3" runat="server" Visible="false" /><asp:Label ID="valShift3" runat="server" Visible="false" /><asp:Label ID="valWorkCode3" runat="server" Visible="false" /><asp:Label ID="valLocation3" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift3" runat="server" /> <asp:DropDownList ID="ddlLocation3" runat="server" /><asp:HiddenField ID="hidOtDay3" runat="server" /><asp:HiddenField ID="hidHour3" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours3" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay4" runat="server" Text='<%# FormatDate(Eval("DAY4")) %>' Visible="false" /><asp:Label ID="lblShift4" runat="server" /> <asp:Label ID="lblLocation4" runat="server" /><asp:HiddenField ID="hidHour4" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay4" runat="server" Text='<%# FormatDate(Eval("DAY4")) %>' Visible="false" /><asp:Label ID="lblId4" runat="server" Visible="false" /><asp:Label ID="valWorkGroup4" runat="server" Visible="false" /><asp:Label ID="valShift4" runat="server" Visible="false" /><asp:Label ID="valWorkCode4" runat="server" Visible="false" /><asp:Label ID="valLocation4" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift4" runat="server" /> <asp:DropDownList ID="ddlLocation4" runat="server" /><asp:HiddenField ID="hidOtDay4" runat="server" /><asp:HiddenField ID="hidHour4" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours4" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay5" runat="server" Text='<%# FormatDate(Eval("DAY5")) %>' Visible="false" /><asp:Label ID="lblShift5" runat="server" /> <asp:Label ID="lblLocation5" runat="server" /><asp:HiddenField ID="hidHour5" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay5" runat="server" Text='<%# FormatDate(Eval("DAY5")) %>' Visible="false" /><asp:Label ID="lblId5" runat="server" Visible="false" /><asp:Label ID="valWorkGroup5" runat="server" Visible="false" /><asp:Label ID="valShift5" runat="server" Visible="false" /><asp:Label ID="valWorkCode5" runat="server" Visible="false" /><asp:Label ID="valLocation5" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift5" runat="server" /> <asp:DropDownList ID="ddlLocation5" runat="server" /><asp:HiddenField ID="hidOtDay5" runat="server" /><asp:HiddenField ID="hidHour5" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours5" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay6" runat="server" Text='<%# FormatDate(Eval("DAY6")) %>' Visible="false" /><asp:Label ID="lblShift6" runat="server" /> <asp:Label ID="lblLocation6" runat="server" /><asp:HiddenField ID="hidHour6" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay6" runat="server" Text='<%# FormatDate(Eval("DAY6")) %>' Visible="false" /><asp:Label ID="lblId6" runat="server" Visible="false" /><asp:Label ID="valWorkGroup6" runat="server" Visible="false" /><asp:Label ID="valShift6" runat="server" Visible="false" /><asp:Label ID="valWorkCode6" runat="server" Visible="false" /><asp:Label ID="valLocation6" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift6" runat="server" /> <asp:DropDownList ID="ddlLocation6" runat="server" /><asp:HiddenField ID="hidOtDay6" runat="server" /><asp:HiddenField ID="hidHour6" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours6" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay7" runat="server" Text='<%# FormatDate(Eval("DAY7")) %>' Visible="false" /><asp:Label ID="lblShift7" runat="server" /> <asp:Label ID="lblLocation7" runat="server" /><asp:HiddenField ID="hidHour7" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay7" runat="server" Text='<%# FormatDate(Eval("DAY7")) %>' Visible="false" /><asp:Label ID="lblId7" runat="server" Visible="false" /><asp:Label ID="valWorkGroup7" runat="server" Visible="false" /><asp:Label ID="valShift7" runat="server" Visible="false" /><asp:Label ID="valWorkCode7" runat="server" Visible="false" /><asp:Label ID="valLocation7" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift7" runat="server" /> <asp:DropDownList ID="ddlLocation7" runat="server" /><asp:HiddenField ID="hidOtDay7" runat="server" /><asp:HiddenField ID="hidHour7" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours7" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay8" runat="server" Text='<%# FormatDate(Eval("DAY8")) %>' Visible="false" /><asp:Label ID="lblShift8" runat="server" /> <asp:Label ID="lblLocation8" runat="server" /><asp:HiddenField ID="hidHour8" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay8" runat="server" Text='<%# FormatDate(Eval("DAY8")) %>' Visible="false" /><asp:Label ID="lblId8" runat="server" Visible="false" /><asp:Label ID="valWorkGroup8" runat="server" Visible="false" /><asp:Label ID="valShift8" runat="server" Visible="false" /><asp:Label ID="valWorkCode8" runat="server" Visible="false" /><asp:Label ID="valLocation8" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift8" runat="server" /> <asp:DropDownList ID="ddlLocation8" runat="server" /><asp:HiddenField ID="hidOtDay8" runat="server" /><asp:HiddenField ID="hidHour8" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours8" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay9" runat="server" Text='<%# FormatDate(Eval("DAY9")) %>' Visible="false" /><asp:Label ID="lblShift9" runat="server" /> <asp:Label ID="lblLocation9" runat="server" /><asp:HiddenField ID="hidHour9" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay9" runat="server" Text='<%# FormatDate(Eval("DAY9")) %>' Visible="false" /><asp:Label ID="lblId9" runat="server" Visible="false" /><asp:Label ID="valWorkGroup9" runat="server" Visible="false" /><asp:Label ID="valShift9" runat="server" Visible="false" /><asp:Label ID="valWorkCode9" runat="server" Visible="false" /><asp:Label ID="valLocation9" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift9" runat="server" /> <asp:DropDownList ID="ddlLocation9" runat="server" /><asp:HiddenField ID="hidOtDay9" runat="server" /><asp:HiddenField ID="hidHour9" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours9" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay10" runat="server" Text='<%# FormatDate(Eval("DAY10")) %>' Visible="false" /><asp:Label ID="lblShift10" runat="server" /> <asp:Label ID="lblLocation10" runat="server" /><asp:HiddenField ID="hidHour10" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay10" runat="server" Text='<%# FormatDate(Eval("DAY10")) %>' Visible="false" /><asp:Label ID="lblId10" runat="server" Visible="false" /><asp:Label ID="valWorkGroup10" runat="server" Visible="false" /><asp:Label ID="valShift10" runat="server" Visible="false" /><asp:Label ID="valWorkCode10" runat="server" Visible="false" /><asp:Label ID="valLocation10" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift10" runat="server" /> <asp:DropDownList ID="ddlLocation10" runat="server" /><asp:HiddenField ID="hidOtDay10" runat="server" /><asp:HiddenField ID="hidHour10" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours10" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay11" runat="server" Text='<%# FormatDate(Eval("DAY11")) %>' Visible="false" /><asp:Label ID="lblShift11" runat="server" /> <asp:Label ID="lblLocation11" runat="server" /><asp:HiddenField ID="hidHour11" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay11" runat="server" Text='<%# FormatDate(Eval("DAY11")) %>' Visible="false" /><asp:Label ID="lblId11" runat="server" Visible="false" /><asp:Label ID="valWorkGroup11" runat="server" Visible="false" /><asp:Label ID="valShift11" runat="server" Visible="false" /><asp:Label ID="valWorkCode11" runat="server" Visible="false" /><asp:Label ID="valLocation11" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift11" runat="server" /> <asp:DropDownList ID="ddlLocation11" runat="server" /><asp:HiddenField ID="hidOtDay11" runat="server" /><asp:HiddenField ID="hidHour11" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours11" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay12" runat="server" Text='<%# FormatDate(Eval("DAY12")) %>' Visible="false" /><asp:Label ID="lblShift12" runat="server" /> <asp:Label ID="lblLocation12" runat="server" /><asp:HiddenField ID="hidHour12" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay12" runat="server" Text='<%# FormatDate(Eval("DAY12")) %>' Visible="false" /><asp:Label ID="lblId12" runat="server" Visible="false" /><asp:Label ID="valWorkGroup12" runat="server" Visible="false" /><asp:Label ID="valShift12" runat="server" Visible="false" /><asp:Label ID="valWorkCode12" runat="server" Visible="false" /><asp:Label ID="valLocation12" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift12" runat="server" /> <asp:DropDownList ID="ddlLocation12" runat="server" /><asp:HiddenField ID="hidOtDay12" runat="server" /><asp:HiddenField ID="hidHour12" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours12" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay13" runat="server" Text='<%# FormatDate(Eval("DAY13")) %>' Visible="false" /><asp:Label ID="lblShift13" runat="server" /> <asp:Label ID="lblLocation13" runat="server" /><asp:HiddenField ID="hidHour13" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay13" runat="server" Text='<%# FormatDate(Eval("DAY13")) %>' Visible="false" /><asp:Label ID="lblId13" runat="server" Visible="false" /><asp:Label ID="valWorkGroup13" runat="server" Visible="false" /><asp:Label ID="valShift13" runat="server" Visible="false" /><asp:Label ID="valWorkCode13" runat="server" Visible="false" /><asp:Label ID="valLocation13" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift13" runat="server" /> <asp:DropDownList ID="ddlLocation13" runat="server" /><asp:HiddenField ID="hidOtDay13" runat="server" /><asp:HiddenField ID="hidHour13" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours13" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay14" runat="server" Text='<%# FormatDate(Eval("DAY14")) %>' Visible="false" /><asp:Label ID="lblShift14" runat="server" /> <asp:Label ID="lblLocation14" runat="server" /><asp:HiddenField ID="hidHour14" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay14" runat="server" Text='<%# FormatDate(Eval("DAY14")) %>' Visible="false" /><asp:Label ID="lblId14" runat="server" Visible="false" /><asp:Label ID="valWorkGroup14" runat="server" Visible="false" /><asp:Label ID="valShift14" runat="server" Visible="false" /><asp:Label ID="valWorkCode14" runat="server" Visible="false" /><asp:Label ID="valLocation14" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift14" runat="server" /> <asp:DropDownList ID="ddlLocation14" runat="server" /><asp:HiddenField ID="hidOtDay14" runat="server" /><asp:HiddenField ID="hidHour14" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours14" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay15" runat="server" Text='<%# FormatDate(Eval("DAY15")) %>' Visible="false" /><asp:Label ID="lblShift15" runat="server" /> <asp:Label ID="lblLocation15" runat="server" /><asp:HiddenField ID="hidHour15" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay15" runat="server" Text='<%# FormatDate(Eval("DAY15")) %>' Visible="false" /><asp:Label ID="lblId15" runat="server" Visible="false" /><asp:Label ID="valWorkGroup15" runat="server" Visible="false" /><asp:Label ID="valShift15" runat="server" Visible="false" /><asp:Label ID="valWorkCode15" runat="server" Visible="false" /><asp:Label ID="valLocation15" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift15" runat="server" /> <asp:DropDownList ID="ddlLocation15" runat="server" /><asp:HiddenField ID="hidOtDay15" runat="server" /><asp:HiddenField ID="hidHour15" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours15" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay16" runat="server" Text='<%# FormatDate(Eval("DAY16")) %>' Visible="false" /><asp:Label ID="lblShift16" runat="server" /> <asp:Label ID="lblLocation16" runat="server" /><asp:HiddenField ID="hidHour16" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay16" runat="server" Text='<%# FormatDate(Eval("DAY16")) %>' Visible="false" /><asp:Label ID="lblId16" runat="server" Visible="false" /><asp:Label ID="valWorkGroup16" runat="server" Visible="false" /><asp:Label ID="valShift16" runat="server" Visible="false" /><asp:Label ID="valWorkCode16" runat="server" Visible="false" /><asp:Label ID="valLocation16" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift16" runat="server" /> <asp:DropDownList ID="ddlLocation16" runat="server" /><asp:HiddenField ID="hidOtDay16" runat="server" /><asp:HiddenField ID="hidHour16" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours16" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay17" runat="server" Text='<%# FormatDate(Eval("DAY17")) %>' Visible="false" /><asp:Label ID="lblShift17" runat="server" /> <asp:Label ID="lblLocation17" runat="server" /><asp:HiddenField ID="hidHour17" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay17" runat="server" Text='<%# FormatDate(Eval("DAY17")) %>' Visible="false" /><asp:Label ID="lblId17" runat="server" Visible="false" /><asp:Label ID="valWorkGroup17" runat="server" Visible="false" /><asp:Label ID="valShift17" runat="server" Visible="false" /><asp:Label ID="valWorkCode17" runat="server" Visible="false" /><asp:Label ID="valLocation17" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift17" runat="server" /> <asp:DropDownList ID="ddlLocation17" runat="server" /><asp:HiddenField ID="hidOtDay17" runat="server" /><asp:HiddenField ID="hidHour17" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours17" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay18" runat="server" Text='<%# FormatDate(Eval("DAY18")) %>' Visible="false" /><asp:Label ID="lblShift18" runat="server" /> <asp:Label ID="lblLocation18" runat="server" /><asp:HiddenField ID="hidHour18" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay18" runat="server" Text='<%# FormatDate(Eval("DAY18")) %>' Visible="false" /><asp:Label ID="lblId18" runat="server" Visible="false" /><asp:Label ID="valWorkGroup18" runat="server" Visible="false" /><asp:Label ID="valShift18" runat="server" Visible="false" /><asp:Label ID="valWorkCode18" runat="server" Visible="false" /><asp:Label ID="valLocation18" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift18" runat="server" /> <asp:DropDownList ID="ddlLocation18" runat="server" /><asp:HiddenField ID="hidOtDay18" runat="server" /><asp:HiddenField ID="hidHour18" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours18" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay19" runat="server" Text='<%# FormatDate(Eval("DAY19")) %>' Visible="false" /><asp:Label ID="lblShift19" runat="server" /> <asp:Label ID="lblLocation19" runat="server" /><asp:HiddenField ID="hidHour19" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay19" runat="server" Text='<%# FormatDate(Eval("DAY19")) %>' Visible="false" /><asp:Label ID="lblId19" runat="server" Visible="false" /><asp:Label ID="valWorkGroup19" runat="server" Visible="false" /><asp:Label ID="valShift19" runat="server" Visible="false" /><asp:Label ID="valWorkCode19" runat="server" Visible="false" /><asp:Label ID="valLocation19" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift19" runat="server" /> <asp:DropDownList ID="ddlLocation19" runat="server" /><asp:HiddenField ID="hidOtDay19" runat="server" /><asp:HiddenField ID="hidHour19" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours19" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay20" runat="server" Text='<%# FormatDate(Eval("DAY20")) %>' Visible="false" /><asp:Label ID="lblShift20" runat="server" /> <asp:Label ID="lblLocation20" runat="server" /><asp:HiddenField ID="hidHour20" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay20" runat="server" Text='<%# FormatDate(Eval("DAY20")) %>' Visible="false" /><asp:Label ID="lblId20" runat="server" Visible="false" /><asp:Label ID="valWorkGroup20" runat="server" Visible="false" /><asp:Label ID="valShift20" runat="server" Visible="false" /><asp:Label ID="valWorkCode20" runat="server" Visible="false" /><asp:Label ID="valLocation20" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift20" runat="server" /> <asp:DropDownList ID="ddlLocation20" runat="server" /><asp:HiddenField ID="hidOtDay20" runat="server" /><asp:HiddenField ID="hidHour20" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours20" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay21" runat="server" Text='<%# FormatDate(Eval("DAY21")) %>' Visible="false" /><asp:Label ID="lblShift21" runat="server" /> <asp:Label ID="lblLocation21" runat="server" /><asp:HiddenField ID="hidHour21" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay21" runat="server" Text='<%# FormatDate(Eval("DAY21")) %>' Visible="false" /><asp:Label ID="lblId21" runat="server" Visible="false" /><asp:Label ID="valWorkGroup21" runat="server" Visible="false" /><asp:Label ID="valShift21" runat="server" Visible="false" /><asp:Label ID="valWorkCode21" runat="server" Visible="false" /><asp:Label ID="valLocation21" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift21" runat="server" /> <asp:DropDownList ID="ddlLocation21" runat="server" /><asp:HiddenField ID="hidOtDay21" runat="server" /><asp:HiddenField ID="hidHour21" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours21" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay22" runat="server" Text='<%# FormatDate(Eval("DAY22")) %>' Visible="false" /><asp:Label ID="lblShift22" runat="server" /> <asp:Label ID="lblLocation22" runat="server" /><asp:HiddenField ID="hidHour22" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay22" runat="server" Text='<%# FormatDate(Eval("DAY22")) %>' Visible="false" /><asp:Label ID="lblId22" runat="server" Visible="false" /><asp:Label ID="valWorkGroup22" runat="server" Visible="false" /><asp:Label ID="valShift22" runat="server" Visible="false" /><asp:Label ID="valWorkCode22" runat="server" Visible="false" /><asp:Label ID="valLocation22" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift22" runat="server" /> <asp:DropDownList ID="ddlLocation22" runat="server" /><asp:HiddenField ID="hidOtDay22" runat="server" /><asp:HiddenField ID="hidHour22" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours22" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay23" runat="server" Text='<%# FormatDate(Eval("DAY23")) %>' Visible="false" /><asp:Label ID="lblShift23" runat="server" /> <asp:Label ID="lblLocation23" runat="server" /><asp:HiddenField ID="hidHour23" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay23" runat="server" Text='<%# FormatDate(Eval("DAY23")) %>' Visible="false" /><asp:Label ID="lblId23" runat="server" Visible="false" /><asp:Label ID="valWorkGroup23" runat="server" Visible="false" /><asp:Label ID="valShift23" runat="server" Visible="false" /><asp:Label ID="valWorkCode23" runat="server" Visible="false" /><asp:Label ID="valLocation23" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift23" runat="server" /> <asp:DropDownList ID="ddlLocation23" runat="server" /><asp:HiddenField ID="hidOtDay23" runat="server" /><asp:HiddenField ID="hidHour23" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours23" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay24" runat="server" Text='<%# FormatDate(Eval("DAY24")) %>' Visible="false" /><asp:Label ID="lblShift24" runat="server" /> <asp:Label ID="lblLocation24" runat="server" /><asp:HiddenField ID="hidHour24" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay24" runat="server" Text='<%# FormatDate(Eval("DAY24")) %>' Visible="false" /><asp:Label ID="lblId24" runat="server" Visible="false" /><asp:Label ID="valWorkGroup24" runat="server" Visible="false" /><asp:Label ID="valShift24" runat="server" Visible="false" /><asp:Label ID="valWorkCode24" runat="server" Visible="false" /><asp:Label ID="valLocation24" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift24" runat="server" /> <asp:DropDownList ID="ddlLocation24" runat="server" /><asp:HiddenField ID="hidOtDay24" runat="server" /><asp:HiddenField ID="hidHour24" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours24" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay25" runat="server" Text='<%# FormatDate(Eval("DAY25")) %>' Visible="false" /><asp:Label ID="lblShift25" runat="server" /> <asp:Label ID="lblLocation25" runat="server" /><asp:HiddenField ID="hidHour25" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay25" runat="server" Text='<%# FormatDate(Eval("DAY25")) %>' Visible="false" /><asp:Label ID="lblId25" runat="server" Visible="false" /><asp:Label ID="valWorkGroup25" runat="server" Visible="false" /><asp:Label ID="valShift25" runat="server" Visible="false" /><asp:Label ID="valWorkCode25" runat="server" Visible="false" /><asp:Label ID="valLocation25" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift25" runat="server" /> <asp:DropDownList ID="ddlLocation25" runat="server" /><asp:HiddenField ID="hidOtDay25" runat="server" /><asp:HiddenField ID="hidHour25" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours25" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay26" runat="server" Text='<%# FormatDate(Eval("DAY26")) %>' Visible="false" /><asp:Label ID="lblShift26" runat="server" /> <asp:Label ID="lblLocation26" runat="server" /><asp:HiddenField ID="hidHour26" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay26" runat="server" Text='<%# FormatDate(Eval("DAY26")) %>' Visible="false" /><asp:Label ID="lblId26" runat="server" Visible="false" /><asp:Label ID="valWorkGroup26" runat="server" Visible="false" /><asp:Label ID="valShift26" runat="server" Visible="false" /><asp:Label ID="valWorkCode26" runat="server" Visible="false" /><asp:Label ID="valLocation26" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift26" runat="server" /> <asp:DropDownList ID="ddlLocation26" runat="server" /><asp:HiddenField ID="hidOtDay26" runat="server" /><asp:HiddenField ID="hidHour26" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours26" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay27" runat="server" Text='<%# FormatDate(Eval("DAY27")) %>' Visible="false" /><asp:Label ID="lblShift27" runat="server" /> <asp:Label ID="lblLocation27" runat="server" /><asp:HiddenField ID="hidHour27" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay27" runat="server" Text='<%# FormatDate(Eval("DAY27")) %>' Visible="false" /><asp:Label ID="lblId27" runat="server" Visible="false" /><asp:Label ID="valWorkGroup27" runat="server" Visible="false" /><asp:Label ID="valShift27" runat="server" Visible="false" /><asp:Label ID="valWorkCode27" runat="server" Visible="false" /><asp:Label ID="valLocation27" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift27" runat="server" /> <asp:DropDownList ID="ddlLocation27" runat="server" /><asp:HiddenField ID="hidOtDay27" runat="server" /><asp:HiddenField ID="hidHour27" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours27" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay28" runat="server" Text='<%# FormatDate(Eval("DAY28")) %>' Visible="false" /><asp:Label ID="lblShift28" runat="server" /> <asp:Label ID="lblLocation28" runat="server" /><asp:HiddenField ID="hidHour28" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay28" runat="server" Text='<%# FormatDate(Eval("DAY28")) %>' Visible="false" /><asp:Label ID="lblId28" runat="server" Visible="false" /><asp:Label ID="valWorkGroup28" runat="server" Visible="false" /><asp:Label ID="valShift28" runat="server" Visible="false" /><asp:Label ID="valWorkCode28" runat="server" Visible="false" /><asp:Label ID="valLocation28" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift28" runat="server" /> <asp:DropDownList ID="ddlLocation28" runat="server" /><asp:HiddenField ID="hidOtDay28" runat="server" /><asp:HiddenField ID="hidHour28" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours28" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay29" runat="server" Text='<%# FormatDate(Eval("DAY29")) %>' Visible="false" /><asp:Label ID="lblShift29" runat="server" /> <asp:Label ID="lblLocation29" runat="server" /><asp:HiddenField ID="hidHour29" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay29" runat="server" Text='<%# FormatDate(Eval("DAY29")) %>' Visible="false" /><asp:Label ID="lblId29" runat="server" Visible="false" /><asp:Label ID="valWorkGroup29" runat="server" Visible="false" /><asp:Label ID="valShift29" runat="server" Visible="false" /><asp:Label ID="valWorkCode29" runat="server" Visible="false" /><asp:Label ID="valLocation29" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift29" runat="server" /> <asp:DropDownList ID="ddlLocation29" runat="server" /><asp:HiddenField ID="hidOtDay29" runat="server" /><asp:HiddenField ID="hidHour29" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours29" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay30" runat="server" Text='<%# FormatDate(Eval("DAY30")) %>' Visible="false" /><asp:Label ID="lblShift30" runat="server" /> <asp:Label ID="lblLocation30" runat="server" /><asp:HiddenField ID="hidHour30" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay30" runat="server" Text='<%# FormatDate(Eval("DAY30")) %>' Visible="false" /><asp:Label ID="lblId30" runat="server" Visible="false" /><asp:Label ID="valWorkGroup30" runat="server" Visible="false" /><asp:Label ID="valShift30" runat="server" Visible="false" /><asp:Label ID="valWorkCode30" runat="server" Visible="false" /><asp:Label ID="valLocation30" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift30" runat="server" /> <asp:DropDownList ID="ddlLocation30" runat="server" /><asp:HiddenField ID="hidOtDay30" runat="server" /><asp:HiddenField ID="hidHour30" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours30" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField Visible="false">
<ItemTemplate><asp:Label ID="lblDay31" runat="server" Text='<%# FormatDate(Eval("DAY31")) %>' Visible="false" /><asp:Label ID="lblShift31" runat="server" /> <asp:Label ID="lblLocation31" runat="server" /><asp:HiddenField ID="hidHour31" runat="server" /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblDay31" runat="server" Text='<%# FormatDate(Eval("DAY31")) %>' Visible="false" /><asp:Label ID="lblId31" runat="server" Visible="false" /><asp:Label ID="valWorkGroup31" runat="server" Visible="false" /><asp:Label ID="valShift31" runat="server" Visible="false" /><asp:Label ID="valWorkCode31" runat="server" Visible="false" /><asp:Label ID="valLocation31" runat="server" Visible="false" /><asp:DropDownList ID="ddlShift31" runat="server" /> <asp:DropDownList ID="ddlLocation31" runat="server" /><asp:HiddenField ID="hidOtDay31" runat="server" /><asp:HiddenField ID="hidHour31" runat="server" /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lblTotalHours31" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Total Hours" Visible="false"><ItemTemplate><asp:Label ID="lblTotalHours" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns>
</c0:BaseCustomGridView>
<ts:CustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<asp:GridView ID="gvShift" runat="server" AutoGenerateColumns="false">
<Columns><asp:BoundField DataField="SHIFT" HeaderText="Shift" /></Columns>
</asp:GridView>
<div id="tdLocations" runat="server" visible="false">
<asp:GridView ID="gvLocation" runat="server" AutoGenerateColumns="false">
<Columns><asp:BoundField DataField="CODE" HeaderText="Location" /><asp:BoundField DataField="DESC" HeaderText="Description" /></Columns>
</asp:GridView>
</div>
</form>
</body>
</html>
