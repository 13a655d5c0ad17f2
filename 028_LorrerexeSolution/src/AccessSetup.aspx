<%@ Page Language="C#" Inherits="Lorrerex.eSolution.AccessSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title>Access Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ClientScript.GetWebResourceUrl(typeof(Lorrerex.Web.Controls.CustomDataGrid), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ClientScript.GetWebResourceUrl(typeof(Lorrerex.Web.Controls.CustomDataGrid), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.css") %>" />
<script type="text/javascript">
// Enter in the Emp No or Name box (AccessSetup.aspx.cs binds this to their key presses) presses Search, not the form's Save.
function doClick(button, e) {
  if (e.keyCode == 13) { e.preventDefault(); e.stopPropagation(); document.getElementById(button).click(); }
}
</script>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<input type="hidden" id="hdCategory" runat="server" />
<table id="tblBody" runat="server">
<tr id="trCompany" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company : " /><asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" /></td></tr>
<tr><td><asp:Label ID="lblDept" runat="server" Text="Department : " /><asp:DropDownList ID="ddlDept" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" /></td></tr>
<tr id="trSection" runat="server" visible="false"><td><asp:Label ID="lblSect" runat="server" Text="Section : " /><asp:DropDownList ID="ddlSect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSect_SelectedIndexChanged" /></td></tr>
<tr id="trEntpSetup" runat="server" visible="false"><td><asp:Label ID="lblLvSchm" runat="server" Visible="false" /><asp:DropDownList ID="ddlLvSchm" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" Visible="false" /></td></tr>
<tr id="trLeaveCode" runat="server" visible="false"><td><asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code : " Visible="false" /><asp:DropDownList ID="ddlLeaveCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" Visible="false" /></td></tr>
<tr id="trApplyToType" runat="server" visible="false"><td><asp:Label ID="lblApplyToType" runat="server" Text="Apply To : " Visible="false" /><asp:DropDownList ID="ddlApplyToType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlApplyToType_SelectedIndexChanged" Visible="false" /></td></tr>
<tr><td>Emp No <asp:TextBox ID="txtEmployeeNo" runat="server" /> Name <asp:TextBox ID="txtEmployeeName" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Label ID="lblOrderBy" runat="server" Text="Order By : " /><asp:DropDownList ID="ddlOrderBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged"><asp:ListItem Value="EMP_NO">Emp No</asp:ListItem><asp:ListItem Value="EMP_NAME">Emp Name</asp:ListItem></asp:DropDownList></td></tr>
<tr id="trCopySup" runat="server" visible="false"><td><asp:DropDownList ID="ddlCopySupField" runat="server"><asp:ListItem Value="">All</asp:ListItem><asp:ListItem>SUP1</asp:ListItem><asp:ListItem>SUP2</asp:ListItem><asp:ListItem>SUP3</asp:ListItem><asp:ListItem>SUP4</asp:ListItem><asp:ListItem>SUP5</asp:ListItem><asp:ListItem>STIN1</asp:ListItem><asp:ListItem>STIN2</asp:ListItem><asp:ListItem>STIN3</asp:ListItem><asp:ListItem>STIN4</asp:ListItem><asp:ListItem>STIN5</asp:ListItem><asp:ListItem>STIN1_2</asp:ListItem><asp:ListItem>STIN2_2</asp:ListItem><asp:ListItem>STIN3_2</asp:ListItem><asp:ListItem>STIN4_2</asp:ListItem><asp:ListItem>STIN5_2</asp:ListItem><asp:ListItem>STIN1_3</asp:ListItem><asp:ListItem>STIN2_3</asp:ListItem><asp:ListItem>STIN3_3</asp:ListItem><asp:ListItem>STIN4_3</asp:ListItem><asp:ListItem>STIN5_3</asp:ListItem></asp:DropDownList> <asp:Button ID="btnCopySup" runat="server" Text="Copy First Row" OnClick="btnCopySup_Click" /></td></tr>
<tr id="trBatchUpdate" runat="server" visible="false"><td><asp:Label ID="lblBatchUpdate" runat="server" Text="Batch Update : " /></td></tr>
<tr><td><asp:HyperLink ID="btnSup" runat="server" Visible="false" Text="Sup 1" /> <asp:HyperLink ID="btnSup2" runat="server" Visible="false" Text="Sup 2" /> <asp:HyperLink ID="btnSup3" runat="server" Visible="false" Text="Sup 3" /> <asp:HyperLink ID="btnSup4" runat="server" Visible="false" Text="Sup 4" /> <asp:HyperLink ID="btnSup5" runat="server" Visible="false" Text="Sup 5" /> <asp:HyperLink ID="btnSup6" runat="server" Visible="false" Text="Sup 6" /> <asp:HyperLink ID="btnStin" runat="server" Visible="false" Text="Stand-in 1" /> <asp:HyperLink ID="btnStin2" runat="server" Visible="false" Text="Stand-in 2" /> <asp:HyperLink ID="btnStin3" runat="server" Visible="false" Text="Stand-in 3" /> <asp:HyperLink ID="btnSSup1" runat="server" Visible="false" Text="Stand-in Sup 1" /> <asp:HyperLink ID="btnSSup2" runat="server" Visible="false" Text="Stand-in Sup 2" /></td></tr>
<tr><td><lx:CustomDataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemDataBound="DataGrid1_ItemDataBound"><Columns>
<asp:TemplateColumn HeaderText="" Visible="false"><ItemTemplate><asp:CheckBox ID="chkId" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="DATATYPE" Visible="false" />
<asp:BoundColumn DataField="EMP_NO" HeaderText="Emp No" />
<asp:TemplateColumn HeaderText="Emp Name"><ItemTemplate> <asp:Label ID="lblEmpName" runat="server" Text='<%# EmpNameOrAlias(Container.DataItem) %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Email"><ItemTemplate><asp:TextBox ID="txtEmail" runat="server" Text='<%# Eval("EMAIL_AC_NO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 1"><ItemTemplate><asp:TextBox ID="txtSup" runat="server" Text='<%# Eval("SUPERVISOR_CODE") %>' /><asp:Label ID="lblSup" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 2"><ItemTemplate><asp:TextBox ID="txtSup2" runat="server" Text='<%# Eval("SUPERVISOR_CODE2") %>' /><asp:Label ID="lblSup2" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 3"><ItemTemplate><asp:TextBox ID="txtSup3" runat="server" Text='<%# Eval("SUPERVISOR_CODE3") %>' /><asp:Label ID="lblSup3" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 4" Visible="false"><ItemTemplate><asp:TextBox ID="txtSup4" runat="server" Text='<%# Eval("SUPERVISOR_CODE4") %>' /><asp:Label ID="lblSup4" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 5" Visible="false"><ItemTemplate><asp:TextBox ID="txtSup5" runat="server" Text='<%# Eval("SUPERVISOR_CODE5") %>' /><asp:Label ID="lblSup5" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 6" Visible="false"><ItemTemplate><asp:TextBox ID="txtSup6" runat="server" Text='<%# Eval("SUPERVISOR_CODE6") %>' /><asp:Label ID="lblSup6" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 1" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin" runat="server" Text='<%# Eval("STIN") %>' /><asp:Label ID="lblStin" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 2" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin2" runat="server" Text='<%# Eval("STIN2") %>' /><asp:Label ID="lblStin2" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 3" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin3" runat="server" Text='<%# Eval("STIN3") %>' /><asp:Label ID="lblStin3" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 4" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin4" runat="server" Text='<%# Eval("STIN4") %>' /><asp:Label ID="lblStin4" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 5" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin5" runat="server" Text='<%# Eval("STIN5") %>' /><asp:Label ID="lblStin5" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 1 #2" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin_2" runat="server" Text='<%# Eval("STIN_2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 2 #2" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin2_2" runat="server" Text='<%# Eval("STIN2_2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 3 #2" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin3_2" runat="server" Text='<%# Eval("STIN3_2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 4 #2" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin4_2" runat="server" Text='<%# Eval("STIN4_2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 5 #2" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin5_2" runat="server" Text='<%# Eval("STIN5_2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 1 #3" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin_3" runat="server" Text='<%# Eval("STIN_3") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 2 #3" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin2_3" runat="server" Text='<%# Eval("STIN2_3") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 3 #3" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin3_3" runat="server" Text='<%# Eval("STIN3_3") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 4 #3" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin4_3" runat="server" Text='<%# Eval("STIN4_3") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 5 #3" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin5_3" runat="server" Text='<%# Eval("STIN5_3") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in Sup 1" Visible="false"><ItemTemplate><asp:TextBox ID="txtS_Sup1" runat="server" Text='<%# Eval("S_SUP1") %>' /><asp:Label ID="lblS_Sup1" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in Sup 2" Visible="false"><ItemTemplate><asp:TextBox ID="txtS_Sup2" runat="server" Text='<%# Eval("S_SUP2") %>' /><asp:Label ID="lblS_Sup2" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in By" Visible="false"><ItemTemplate><asp:TextBox ID="txtStinBy" runat="server" Text='<%# Eval("STIN_BY") %>' /><asp:Label ID="lblStinBy" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 2 By" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin2By" runat="server" /><asp:Label ID="lblStin2By" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Stand-in 3 By" Visible="false"><ItemTemplate><asp:TextBox ID="txtStin3By" runat="server" /><asp:Label ID="lblStin3By" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor List 1" Visible="false"><ItemTemplate><asp:TextBox ID="txtSupList" runat="server" Text='<%# Eval("SUPERVISOR_LIST") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor List 2" Visible="false"><ItemTemplate><asp:TextBox ID="txtSupList2" runat="server" Text='<%# Eval("SUPERVISOR_LIST2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor List 3" Visible="false"><ItemTemplate><asp:TextBox ID="txtSupList3" runat="server" Text='<%# Eval("SUPERVISOR_LIST3") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor List 4" Visible="false"><ItemTemplate><asp:TextBox ID="txtSupList4" runat="server" Text='<%# Eval("SUPERVISOR_LIST4") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor List 5" Visible="false"><ItemTemplate><asp:TextBox ID="txtSupList5" runat="server" Text='<%# Eval("SUPERVISOR_LIST5") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Member Of" Visible="false"><ItemTemplate><asp:TextBox ID="txtApplyStp" runat="server" Text='<%# Eval("APPLYSTP") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Entry Group" Visible="false"><ItemTemplate><asp:TextBox ID="txtEntryGroup" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Entry Query" Visible="false"><ItemTemplate><asp:TextBox ID="txtEntryQuery" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Query Report" Visible="false"><ItemTemplate><asp:TextBox ID="txtQueryRP" runat="server" Text='<%# Eval("QUERYRP") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Query Report 2" Visible="false"><ItemTemplate><asp:TextBox ID="txtQueryRP2" runat="server" Text='<%# Eval("QUERYRP2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Sup Relation" Visible="false"><ItemTemplate><asp:TextBox ID="txtSupRel" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Assign To" Visible="false"><ItemTemplate><asp:TextBox ID="txtAssignTo" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="HR" Visible="false"><ItemTemplate><asp:CheckBox ID="chkCat" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Calendar View" Visible="false"><ItemTemplate><asp:Label ID="lblChkLvRep" runat="server" Text='<%# Eval("CHKLVREP") %>' Visible="false" /><asp:DropDownList ID="cboChkLvRep" runat="server"><asp:ListItem Value="" /><asp:ListItem>A</asp:ListItem><asp:ListItem>F</asp:ListItem><asp:ListItem>S</asp:ListItem><asp:ListItem>V</asp:ListItem><asp:ListItem>C</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="CC Approver's Approver" Visible="false"><ItemTemplate><asp:CheckBox ID="chkCCapprsappr" runat="server" /><asp:HiddenField ID="hfCCapprsappr" runat="server" Value='<%# Eval("CCAPPRSAPPR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Day Entitlement" Visible="false"><ItemTemplate><asp:CheckBox ID="chkEntMethod" runat="server" /><asp:Label ID="lblEntMethod" runat="server" Text='<%# Eval("ENT_METHOD") %>' Visible="false" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Hide Calendar" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlHidCal" runat="server"><asp:ListItem Value="" /><asp:ListItem>P</asp:ListItem><asp:ListItem>D</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Child Max Day" Visible="false"><ItemTemplate><asp:TextBox ID="txtChildNo" runat="server" Text='<%# Eval("CHILD_MAX_DAY") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Mobile Phone" Visible="false"><ItemTemplate><asp:TextBox ID="txtMobilePhone" runat="server" Text='<%# Eval("MOBILE_PHONE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Windows ID" Visible="false"><ItemTemplate><asp:TextBox ID="txtWinId" runat="server" Text='<%# Eval("WIN_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Section" Visible="false"><ItemTemplate><asp:TextBox ID="txtSectionCode" runat="server" Text='<%# Eval("SECTION_CODE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Company" Visible="false"><ItemTemplate><asp:TextBox ID="txCompanyCode" runat="server" Text='<%# Eval("COMPANY_CODE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor" Visible="false"><ItemTemplate><asp:TextBox ID="txtSvisor" runat="server" Text='<%# Eval("SVISOR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="eJob Access" Visible="false"><ItemTemplate><asp:TextBox ID="txtEJobAccess" runat="server" Text='<%# Eval("E_JOB") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="eRecruit Access" Visible="false"><ItemTemplate><asp:TextBox ID="txtERecruitAccess" runat="server" Text='<%# Eval("E_RECR") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="eJob Query" Visible="false"><ItemTemplate><asp:Label ID="lblQueryEJob" runat="server" Text='<%# Eval("QUERY_EJOB") %>' Visible="false" /><asp:DropDownList ID="ddlQueryEJob" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Exclude Report" Visible="false"><ItemTemplate><asp:CheckBox ID="chkExcludeRP" runat="server" /><asp:Label ID="lblExcludeRP" runat="server" Text='<%# Eval("EXCLUDE_RP") %>' Visible="false" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Switch Company" Visible="false"><ItemTemplate><asp:TextBox ID="txtSwitchCompany" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="PH" Visible="false"><ItemTemplate><asp:CheckBox ID="chkPH" runat="server" /><asp:Label ID="lblPH" runat="server" Text='<%# Eval("PH") %>' Visible="false" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="CH" Visible="false"><ItemTemplate><asp:CheckBox ID="chkCH" runat="server" /><asp:Label ID="lblCH" runat="server" Text='<%# Eval("CH") %>' Visible="false" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Advance" Visible="false"><ItemTemplate><asp:CheckBox ID="chkADV_ON" runat="server" /><asp:Label ID="lblADV_ON" runat="server" Text='<%# Eval("ADV_ON") %>' Visible="false" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="eTraining Query" Visible="false"><ItemTemplate><asp:DropDownList ID="ddlQueryETraining" runat="server"><asp:ListItem Value="" /></asp:DropDownList></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Secondary Email" Visible="false"><ItemTemplate><asp:TextBox ID="txtSecondaryMail" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Admin" Visible="false"><ItemTemplate><asp:CheckBox ID="chkAdmin" runat="server" Checked='<%# IsAdmin(Container.DataItem) %>' Visible='<%# IsAdminVisible(Container.DataItem) %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid></td></tr>
<tr><td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnReport" runat="server" Text="Report" Visible="false" OnClick="btnReport_Click" /></td></tr>
</table>
</form>
</body>
</html>
