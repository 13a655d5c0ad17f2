<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.CrewTrainingEntry" %>
<%@ Register TagPrefix="ec" TagName="CrewList" Src="~/eCrew/UserControl/CrewList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>Training Entry</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:DropDownList ID="ddlRig" runat="server" />
<asp:DropDownList ID="ddlCrewGroup" runat="server" />
<asp:DropDownList ID="ddlShift" runat="server" />
<asp:HiddenField ID="hidTrainingCode" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" Style="display:none"><asp:Image ID="imgLoading" runat="server" /><asp:Label ID="Label1" runat="server" Text="Loading..." /></asp:Panel>
<lx:AjaxModelPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlCrewSearch" />
<asp:Panel ID="pnlCrewSearch" runat="server"><asp:Label ID="lblSerachTitle1" runat="server" Text="Crew Search" />
<iframe id="ifrmCrewSearch" runat="server" src="Tool/CrewSearch.aspx?mode=all&amp;call_control_name=elCrew"></iframe></asp:Panel>
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:Label ID="lblFromToDateFilter" runat="server" />
<lx:WebDateChooser ID="wdcFilterStartDate" runat="server" />
<lx:WebDateChooser ID="wdcFilterEndDate" runat="server" />
<asp:Label ID="lblEmpFilter" runat="server" />
<ec:CrewList ID="elCrewFilter" runat="server" />
<asp:ImageButton ID="ibtnCrewFilterSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
<table id="tblEmpTraining" runat="server"><tr><td></td></tr></table>
<table><tr id="trEmpCalendarInfo" runat="server"><td></td></tr></table>
<asp:Label ID="lblgvEmpCalendarLabel" runat="server" />
<asp:GridView ID="gvEmpCalendar" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField HeaderText="EmpNo"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate><%# Eval("EMP_NAME") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Label ID="lblDate" runat="server" Text='<%# Eval("DATE", "{0:yyyy-MM-dd}") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rig"><ItemTemplate><%# Eval("RIG_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew"><ItemTemplate><%# Eval("CREWGROUP_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><ItemTemplate><%# Eval("SHIFT_DESC") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Status"><ItemTemplate><%# Eval("DETAILS_STATUS") %></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<table><tr id="trEntryForm" runat="server"><td></td></tr></table>
<asp:Label ID="lblTrainingFormHeader" runat="server" />
<asp:Label ID="lblFromToDate" runat="server" />
<asp:Label ID="lblFromToDateMandatory" runat="server" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:Label ID="lblEmpName" runat="server" />
<asp:Label ID="lblEmpNameMandatory" runat="server" />
<ec:CrewList ID="elCrew" runat="server" />
<asp:ImageButton ID="ibtnCrewSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Label ID="lblCourseTitle" runat="server" />
<asp:Label ID="lblCourseTitleMandatory" runat="server" />
<asp:DropDownList ID="ddlCourseTitle" runat="server" />
<asp:Label ID="lblCourseProvider" runat="server" />
<asp:Label ID="lblCourseProviderMandatory" runat="server" />
<asp:DropDownList ID="ddlCourseProvider" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<table><tr id="trTrainingInfo" runat="server"><td></td></tr></table>
<asp:Label ID="lblgvTrainingInfoLabel" runat="server" />
<asp:GridView ID="gvTrainingInfo" runat="server" AutoGenerateColumns="false" OnRowCommand="gvTrainingInfo_RowCommand">
<Columns>
<asp:TemplateField HeaderText="EmpNo"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Name"><ItemTemplate></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="StartDate"><ItemTemplate><asp:Label ID="lblStartDate" runat="server" Text='<%# Eval("START_DATE", "{0:yyyy-MM-dd}") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="EndDate"><ItemTemplate><asp:Label ID="lblEndDate" runat="server" Text='<%# Eval("END_DATE", "{0:yyyy-MM-dd}") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="CourseTitle"><ItemTemplate><asp:Label ID="lblCourseTitle" runat="server" Text='<%# Eval("COURSE_TITLE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Provider"><ItemTemplate><%# Eval("COURSE_PROVIDER") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="BtnDelete"><ItemTemplate><asp:Button ID="btnDelete" runat="server" Text="Delete" CommandName="DeleteRow" CommandArgument='<%# Container.DataItemIndex %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
