<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.CrewBackupedInfo" %>
<%@ Register TagPrefix="ec" TagName="CrewList" Src="~/eCrew/UserControl/CrewList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>Crew Backup Info</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" Style="display:none"><asp:Image ID="imgLoading" runat="server" /><asp:Label ID="Label1" runat="server" Text="Loading..." /></asp:Panel>
<lx:AjaxModelPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Panel ID="pnlEmpSearch" runat="server"><asp:Label ID="lblSerachTitle1" runat="server" Text="Crew Search" />
<iframe id="ifrmEmpSearch" runat="server" src="Tool/CrewSearch.aspx?mode=all&amp;call_control_name=elCrew"></iframe></asp:Panel>
<asp:Label ID="lblStartDate" runat="server" Text="Date (From / To)" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:Label ID="lblEmployee" runat="server" Text="Crew" />
<ec:CrewList ID="elCrew" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
<table id="tblGridView" runat="server"><tr><td></td></tr></table>
<asp:GridView ID="gvCrewBakInfo" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField HeaderText="Crew No"><ItemTemplate><asp:Label ID="lblCrewNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew Name"><ItemTemplate><asp:Label ID="lblCrewName" runat="server" Text='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Occupation"><ItemTemplate><asp:Label ID="lblOccupationDesc" runat="server" Text='<%# Eval("OCCUPATION_CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Date"><ItemTemplate><%# Eval("DATE", "{0:yyyy-MM-dd}") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Plan Status"><ItemTemplate><asp:Label ID="lblPlanStatus" runat="server" Text='<%# Eval("PLAN_STATUS") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Actual Status"><ItemTemplate><asp:Label ID="lblActualStatus" runat="server" Text='<%# Eval("ACTUAL_STATUS") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Detail Status"><ItemTemplate><asp:Label ID="lblDetailStatus" runat="server" Text='<%# Eval("DETAILS_STATUS") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Replacement"><ItemTemplate><asp:Label ID="lblReplacedCrewName" runat="server" Text='<%# Eval("REPLACED_NAME") %>' /><asp:Label ID="lblBorder0" runat="server" Text="(" /><asp:Label ID="lblReplacedCrewNo" runat="server" Text='<%# Eval("REF_EMP_NO") %>' /><asp:Label ID="lblBorder1" runat="server" Text=")" /><asp:HiddenField ID="hidReplacedForCrewNo" runat="server" Value='<%# Eval("REF2_EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Remark"><ItemTemplate><%# Eval("REMARK") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rig"><ItemTemplate><asp:Label ID="lblRigDesc" runat="server" Text='<%# Eval("RIG_CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Crew Group"><ItemTemplate><asp:Label ID="lblCrewGroupDesc" runat="server" Text='<%# Eval("CREW_GROUP") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Shift"><ItemTemplate><asp:Label ID="lblShiftDesc" runat="server" Text='<%# Eval("SHIFT_CODE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Deleted Date"><ItemTemplate><%# Eval("DELETED_DATE", "{0:yyyy-MM-dd}") %></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Deleted By"><ItemTemplate><asp:Label ID="lblDeletedBy" runat="server" Text='<%# Eval("DELETED_BY_EMP_NAME") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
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
