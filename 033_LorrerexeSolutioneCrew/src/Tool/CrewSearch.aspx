<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.Tool.CrewSearch" %>
<html>
<head runat="server"><title>Crew Search</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript">
    // The rows' tooltips (the page's $(...).simpletip({ content: ... })): the jQuery Simpletip plugin is served by no
    // registry; here it gives each label its content as the hover title.
    $.fn.simpletip = function (o) { return this.attr('title', o.content); };
    // A row picked (the page's setEmpInfo(no, name, rig, shift, crew group, call_control_name)): the crew field of the
    // page holding this pane (a CrewList control, named by call_control_name) takes the crew member and assignment.
    function setEmpInfo(no, name, rig, shift, crew, ctl) {
        var d = parent.document, set = function (id, v) { var e = d.querySelector('[id^="' + ctl + '_' + id + '"]'); if (e) e.value = v; };
        set('txtCode', no); set('txtValue', name); set('hidRig', rig); set('hidShift', shift); set('hidCrewGroup', crew);
    }
</script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManagerDtlSearch" runat="server" />
<table id="Table1" runat="server"><tr><td></td></tr></table>
<table><tr id="trDetailsSearch" runat="server"><td></td></tr></table>
<asp:HiddenField ID="hidCallCodeControl" runat="server" />
<asp:Panel ID="pnlDetailSearch" runat="server"></asp:Panel>
<table><tr id="trCodes" runat="server"><td>
<asp:Label ID="lblRig" runat="server" Text="Rig" />
<asp:DropDownList ID="ddlRig" runat="server" OnSelectedIndexChanged="ddlRig_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblCrewGroup" runat="server" Text="Crew Group" />
<asp:DropDownList ID="ddlCrewGroup" runat="server" OnSelectedIndexChanged="ddlCrewGroup_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblShift" runat="server" Text="Shift" />
<asp:DropDownList ID="ddlShift" runat="server" OnSelectedIndexChanged="ddlShift_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trDateRange" runat="server"><td></td></tr></table>
<asp:Label ID="lblFromDate" runat="server" Text="From" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" OnValueChanged="wdcStartDate_ValueChanged" AutoPostBack-ValueChanged="true" />
<asp:Label ID="lblToDate" runat="server" Text="To" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" OnValueChanged="wdcEndDate_ValueChanged" AutoPostBack-ValueChanged="true" />
<asp:Label ID="lblCrew" runat="server" Text="Crew (No / Name)" />
<asp:TextBox ID="txtEmpNo" runat="server" />
<asp:TextBox ID="txtEmpName" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:UpdatePanel ID="upnlGrid" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<div id="dvGridDetails" runat="server"></div>
<%-- Mono 6.8 cannot restore a DataGrid's view state once its Width is set (the page sets it), so the grid keeps none; every search binds it afresh. --%>
<asp:DataGrid ID="grdEmployees" runat="server" EnableViewState="false" AutoGenerateColumns="false" OnItemDataBound="grdEmployees_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="Crew No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /><asp:HiddenField ID="hidRigCode" runat="server" Value='<%# Eval("RIG_CODE") %>' /><asp:HiddenField ID="hidShiftCode" runat="server" Value='<%# Eval("SHIFT_CODE") %>' /><asp:HiddenField ID="hidCrewGroup" runat="server" Value='<%# Eval("CREW_GROUP") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Crew Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" Text='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Position"><ItemTemplate><asp:Label ID="lblOcuDesc" runat="server" Text='<%# Eval("OCCUPATION_DESC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Rig"><ItemTemplate><asp:Label ID="lblRigDesc" runat="server" Text='<%# Eval("RIG_DESC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Shift"><ItemTemplate><asp:Label ID="lblShiftDesc" runat="server" Text='<%# Eval("SHIFT_DESC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Crew Group"><ItemTemplate><asp:Label ID="lblCrewGroupDesc" runat="server" Text='<%# Eval("CREWGROUP_DESC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Plan Status"><ItemTemplate><asp:Label ID="lblPlanStatus" runat="server" Text='<%# Eval("PLANSTATUS_DESC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Actual Status"><ItemTemplate><asp:Label ID="lblActualStatus" runat="server" Text='<%# Eval("ACTUALSTATUS_DESC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Detail Status"><ItemTemplate><asp:Label ID="lblDetailStatus" runat="server" Text='<%# Eval("DETAILSTATUS_DESC") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<table><tr id="trPaging" runat="server"><td>
<asp:Label ID="lblTotal" runat="server" />
<asp:Label ID="valRecordMsg" runat="server" />
<asp:Label ID="lblPageSize" runat="server" Text="Page Size" />
<asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>100</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>10</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnFirst" runat="server" Text="First" OnClick="btnFirst_Click" />
<asp:Button ID="btnPrevious" runat="server" Text="Previous" OnClick="btnPrevious_Click" />
<asp:Label ID="lblPage" runat="server" Text="Page" />
<asp:DropDownList ID="ddlPageIndex" runat="server" OnSelectedIndexChanged="ddlPageIndex_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblOf" runat="server" Text="of" />
<asp:Label ID="valPageCount" runat="server" />
<asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" />
<asp:Button ID="btnLast" runat="server" Text="Last" OnClick="btnLast_Click" /></td></tr></table>
</form>
</body>
</html>
