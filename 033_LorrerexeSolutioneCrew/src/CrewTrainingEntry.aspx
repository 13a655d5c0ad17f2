<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.CrewTrainingEntry" %>
<%@ Register TagPrefix="ec" TagName="CrewList" Src="~/eCrew/UserControl/CrewList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>Training Entry</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:DropDownList ID="ddlRig" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlCrewGroup" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlShift" runat="server" Style="display:none" />
<asp:HiddenField ID="hidTrainingCode" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" Style="display:none"><asp:Image ID="imgLoading" runat="server" /><asp:Label ID="Label1" runat="server" Text="Loading..." /></asp:Panel>
<lx:AjaxModelPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlCrewSearch" />
<asp:Panel ID="pnlCrewSearch" runat="server"><asp:Label ID="lblSerachTitle1" runat="server" Text="Crew Search" />
<iframe id="ifrmCrewSearch" runat="server" src="Tool/CrewSearch.aspx?mode=all&amp;call_control_name=elCrew"></iframe></asp:Panel>
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:Label ID="lblFromToDateFilter" runat="server" Text="Date (From / To)" />
<lx:WebDateChooser ID="wdcFilterStartDate" runat="server" />
<lx:WebDateChooser ID="wdcFilterEndDate" runat="server" />
<asp:Label ID="lblEmpFilter" runat="server" Text="Crew" />
<ec:CrewList ID="elCrewFilter" runat="server" />
<asp:ImageButton ID="ibtnCrewFilterSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
<table id="tblEmpTraining" runat="server">
<tr id="trEmpCalendarInfo" runat="server"><td>
<asp:Label ID="lblgvEmpCalendarLabel" runat="server" Text="Crew Calendar" />
<asp:GridView ID="gvEmpCalendar" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField HeaderText="Crew No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate><%# Eval("EMP_NAME") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Label ID="lblDate" runat="server" Text='<%# Eval("DATE", "{0:yyyy-MM-dd}") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rig"><ItemTemplate><%# Eval("RIG_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew"><ItemTemplate><%# Eval("CREWGROUP_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><ItemTemplate><%# Eval("SHIFT_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Status"><ItemTemplate><%# Eval("DETAILS_STATUS") %></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView></td></tr>
<tr id="trEntryForm" runat="server"><td>
<asp:Label ID="lblTrainingFormHeader" runat="server" Text="Training Entry" />
<asp:Label ID="lblFromToDate" runat="server" Text="Date (From / To)" />
<asp:Label ID="lblFromToDateMandatory" runat="server" Text="*" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:Label ID="lblEmpName" runat="server" Text="Crew" />
<asp:Label ID="lblEmpNameMandatory" runat="server" Text="*" />
<ec:CrewList ID="elCrew" runat="server" />
<asp:ImageButton ID="ibtnCrewSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Label ID="lblCourseTitle" runat="server" Text="Course Title" />
<asp:Label ID="lblCourseTitleMandatory" runat="server" Text="*" />
<asp:DropDownList ID="ddlCourseTitle" runat="server" />
<asp:Label ID="lblCourseProvider" runat="server" Text="Course Provider" />
<asp:Label ID="lblCourseProviderMandatory" runat="server" Text="*" />
<asp:DropDownList ID="ddlCourseProvider" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></td></tr>
<tr id="trTrainingInfo" runat="server"><td>
<asp:Label ID="lblgvTrainingInfoLabel" runat="server" Text="Training Info" />
<asp:GridView ID="gvTrainingInfo" runat="server" AutoGenerateColumns="false" OnRowCommand="gvTrainingInfo_RowCommand">
<Columns>
<asp:TemplateField HeaderText="Crew No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Start Date"><ItemTemplate><asp:Label ID="lblStartDate" runat="server" Text='<%# Eval("START_DATE", "{0:yyyy-MM-dd}") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="End Date"><ItemTemplate><asp:Label ID="lblEndDate" runat="server" Text='<%# Eval("END_DATE", "{0:yyyy-MM-dd}") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Course Title"><ItemTemplate><asp:Label ID="lblCourseTitle" runat="server" Text='<%# Eval("COURSE_TITLE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Provider"><ItemTemplate><%# Eval("COURSE_PROVIDER") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Delete"><ItemTemplate><asp:Button ID="btnDelete" runat="server" Text="Delete" CommandName="DeleteRow" CommandArgument='<%# Container.DataItemIndex %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView></td></tr>
</table>
</form>
</body>
</html>
