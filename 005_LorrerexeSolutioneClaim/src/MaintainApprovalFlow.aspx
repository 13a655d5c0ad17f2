<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.MaintainApprovalFlow" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<script type="text/javascript" src="../js/jquery.blockUI.js"></script>
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Maintain Approval Flow" />
<div id="accordion" runat="server"></div>
<asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:GridView ID="gvClaimLimit" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowEditing="gvClaimLimit_RowEditing" OnRowDataBound="gvClaimLimit_RowDataBound" OnRowUpdating="gvClaimLimit_RowUpdating" OnRowCancelingEdit="gvClaimLimit_RowCancelingEdit"><Columns>
<asp:BoundField HeaderText="Limit From" DataField="LIMIT_FROM" DataFormatString="{0:#,0.00}" ReadOnly="true" />
<asp:BoundField HeaderText="Limit To" DataField="LIMIT_TO" DataFormatString="{0:#,0.00}" ReadOnly="true" />
</Columns></asp:GridView>
<asp:Label ID="Label1" runat="server" Text="New claim limit" />
<asp:Label ID="lblLimti1" runat="server" Text="from" />
<lx:WebNumericEdit ID="wneClaimLimitFrom" runat="server" />
<asp:Label ID="Label2" runat="server" Text="to" />
<lx:WebNumericEdit ID="wneClaimLimitTo" runat="server" />
<asp:Label ID="Label3" runat="server" />
<asp:Button ID="btnAddLimit" runat="server" OnClick="btnAddLimit_Click" Text="Add Limit" />
<asp:UpdatePanel ID="upUpdateApprover" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label4" runat="server" Text="Replace approver" />
<asp:DropDownList ID="ddlApproverFrom" runat="server" />
<asp:Label ID="Label5" runat="server" Text="with" />
<asp:DropDownList ID="ddlNewApprover" runat="server" />
<asp:CheckBox ID="chkUpdatePendingClaim" runat="server" Text="also on pending claims" />
<asp:Button ID="btnUpdateApprover" runat="server" OnClick="btnUpdateApprover_Click" Text="Update Approver" />
<asp:Label ID="Label6" runat="server" Text="Approver to add" />
<asp:DropDownList ID="ddlAddApprover" runat="server" />
<asp:Button ID="btnAddApprover" runat="server" OnClick="btnAddApprover_Click" Text="Add Approver" />
<asp:Label ID="Label7" runat="server" Text="Approver to delete" />
<asp:DropDownList ID="ddlDeleteApprover" runat="server" />
<asp:Button ID="btnDeleteApprover" runat="server" OnClick="btnDeleteApprover_Click" Text="Delete Approver" />
<asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:TextBox ID="txtFilterAppPath" runat="server" Visible="false" />
<asp:Label ID="Label22" runat="server" Text="Filter approval paths" Visible="false" />
<asp:GridView ID="gvAppPath" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvAppPath_RowDataBound" OnRowEditing="gvAppPath_RowEditing" OnRowUpdating="gvAppPath_RowUpdating" OnRowCancelingEdit="gvAppPath_RowCancelingEdit"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Approval Path"><ItemTemplate> <asp:Label ID="lblAppPathCode" runat="server" Text='<%# Eval("APP_PATH_CODE") %>' /></ItemTemplate><EditItemTemplate> <asp:Label ID="lblEditAppPathCode" runat="server" Text='<%# Eval("APP_PATH_CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 1"><ItemTemplate><asp:Label ID="lblLevel1" runat="server" Text='<%# Eval("LEVEL1") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel1" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 2"><ItemTemplate><asp:Label ID="lblLevel2" runat="server" Text='<%# Eval("LEVEL2") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel2" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 3"><ItemTemplate><asp:Label ID="lblLevel3" runat="server" Text='<%# Eval("LEVEL3") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel3" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 4"><ItemTemplate><asp:Label ID="lblLevel4" runat="server" Text='<%# Eval("LEVEL4") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel4" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 5"><ItemTemplate><asp:Label ID="lblLevel5" runat="server" Text='<%# Eval("LEVEL5") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel5" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 6"><ItemTemplate><asp:Label ID="lblLevel6" runat="server" Text='<%# Eval("LEVEL6") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel6" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 7"><ItemTemplate><asp:Label ID="lblLevel7" runat="server" Text='<%# Eval("LEVEL7") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel7" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 8"><ItemTemplate><asp:Label ID="lblLevel8" runat="server" Text='<%# Eval("LEVEL8") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel8" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 9"><ItemTemplate><asp:Label ID="lblLevel9" runat="server" Text='<%# Eval("LEVEL9") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel9" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 10"><ItemTemplate><asp:Label ID="lblLevel10" runat="server" Text='<%# Eval("LEVEL10") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLevel10" runat="server" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Label ID="lblStandInText" runat="server" Text="Stand-ins" />
<asp:GridView ID="gvStandIn" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvStandIn_RowDataBound" OnRowEditing="gvStandIn_RowEditing" OnRowUpdating="gvStandIn_RowUpdating" OnRowCancelingEdit="gvStandIn_RowCancelingEdit"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Approval Path"><ItemTemplate> <asp:Label ID="lblStandInPathCode" runat="server" Text='<%# Eval("APP_PATH_CODE") %>' /></ItemTemplate><EditItemTemplate> <asp:Label ID="lblEditStandInPathCode" runat="server" Text='<%# Eval("APP_PATH_CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 1"><ItemTemplate><asp:Label ID="lblStandInLevel1" runat="server" Text='<%# Eval("STANDIN_LEVEL1") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel1" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 2"><ItemTemplate><asp:Label ID="lblStandInLevel2" runat="server" Text='<%# Eval("STANDIN_LEVEL2") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel2" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 3"><ItemTemplate><asp:Label ID="lblStandInLevel3" runat="server" Text='<%# Eval("STANDIN_LEVEL3") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel3" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 4"><ItemTemplate><asp:Label ID="lblStandInLevel4" runat="server" Text='<%# Eval("STANDIN_LEVEL4") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel4" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 5"><ItemTemplate><asp:Label ID="lblStandInLevel5" runat="server" Text='<%# Eval("STANDIN_LEVEL5") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel5" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 6"><ItemTemplate><asp:Label ID="lblStandInLevel6" runat="server" Text='<%# Eval("STANDIN_LEVEL6") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel6" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 7"><ItemTemplate><asp:Label ID="lblStandInLevel7" runat="server" Text='<%# Eval("STANDIN_LEVEL7") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel7" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 8"><ItemTemplate><asp:Label ID="lblStandInLevel8" runat="server" Text='<%# Eval("STANDIN_LEVEL8") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel8" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 9"><ItemTemplate><asp:Label ID="lblStandInLevel9" runat="server" Text='<%# Eval("STANDIN_LEVEL9") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel9" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Level 10"><ItemTemplate><asp:Label ID="lblStandInLevel10" runat="server" Text='<%# Eval("STANDIN_LEVEL10") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlStandInLevel10" runat="server" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPagerAppPath" runat="server" OnPageChanged="custPagerAppPath_PageChanged" />
<asp:Label ID="Label8" runat="server" Text="New approval path name" />
<asp:TextBox ID="txtAppPathName" runat="server" />
<table id="tblAppPathSetup" runat="server"><tr><td></td></tr></table>
<asp:Label ID="Label9" runat="server" Text="Level 1" />
<asp:DropDownList ID="ddlLevel1" runat="server" />
<asp:Label ID="Label14" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel1" runat="server" />
<asp:Label ID="Label10" runat="server" Text="Level 2" />
<asp:DropDownList ID="ddlLevel2" runat="server" />
<asp:Label ID="Label15" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel2" runat="server" />
<asp:Label ID="Label11" runat="server" Text="Level 3" />
<asp:DropDownList ID="ddlLevel3" runat="server" />
<asp:Label ID="Label16" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel3" runat="server" />
<asp:Label ID="Label12" runat="server" Text="Level 4" />
<asp:DropDownList ID="ddlLevel4" runat="server" />
<asp:Label ID="Label17" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel4" runat="server" />
<asp:Label ID="Label13" runat="server" Text="Level 5" />
<asp:DropDownList ID="ddlLevel5" runat="server" />
<asp:Label ID="Label18" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel5" runat="server" />
<asp:Label ID="Label23" runat="server" Text="Level 6" />
<asp:DropDownList ID="ddlLevel6" runat="server" />
<asp:Label ID="Label24" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel6" runat="server" />
<asp:Label ID="Label25" runat="server" Text="Level 7" />
<asp:DropDownList ID="ddlLevel7" runat="server" />
<asp:Label ID="Label26" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel7" runat="server" />
<asp:Label ID="Label27" runat="server" Text="Level 8" />
<asp:DropDownList ID="ddlLevel8" runat="server" />
<asp:Label ID="Label28" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel8" runat="server" />
<asp:Label ID="Label29" runat="server" Text="Level 9" />
<asp:DropDownList ID="ddlLevel9" runat="server" />
<asp:Label ID="Label30" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel9" runat="server" />
<asp:Label ID="Label31" runat="server" Text="Level 10" />
<asp:DropDownList ID="ddlLevel10" runat="server" />
<asp:Label ID="Label32" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel10" runat="server" />
<asp:Button ID="btnAddNewAppPath" runat="server" OnClick="btnAddNewAppPath_Click" Text="Add Approval Path" />
<asp:GridView ID="gvOverview" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvOverview_RowDataBound"><Columns>
<asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimType" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="lblCategory" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim Limit"><ItemTemplate><asp:Label ID="lblClaimLimit" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Approval Path" DataField="APP_PATH_CODE" />
</Columns></asp:GridView>
<asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label21" runat="server" Text="Claim type" />
<asp:DropDownList ID="ddlAFClaimType" runat="server" OnSelectedIndexChanged="ddlAFClaimType_SelectedIndexChanged" AutoPostBack="true" />
Category <asp:Label ID="lblAFCategory" runat="server" />
<asp:DropDownList ID="ddlAFCategory" runat="server" OnSelectedIndexChanged="ddlAFCategory_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="gvApprovalFlow" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowEditing="gvApprovalFlow_RowEditing" OnRowDataBound="gvApprovalFlow_RowDataBound" OnRowUpdating="gvApprovalFlow_RowUpdating" OnRowCancelingEdit="gvApprovalFlow_RowCancelingEdit" OnRowDeleting="gvApprovalFlow_RowDeleting"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Claim Limit"><ItemTemplate><asp:Label ID="lblClaimLimit" runat="server" /><asp:DropDownList ID="ddlClaimLimit" runat="server" Visible="false" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlClaimLimit" runat="server" /><asp:Label ID="lblClaimLimit" runat="server" Visible="false" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Approval Path"><ItemTemplate><asp:Label ID="lblAppPath" runat="server" /><asp:DropDownList ID="ddlAppPath" runat="server" Visible="false" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlAppPath" runat="server" /><asp:Label ID="lblAppPath" runat="server" Visible="false" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Button ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
<asp:Button ID="btnProcess" runat="server" OnClick="btnProcess_Click" Text="Process" />
<asp:UpdatePanel ID="updatePanelCopy" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label19" runat="server" Text="Copy the flows of" />
<asp:DropDownList ID="ddlEmployeeFrom" runat="server" />
<asp:Label ID="Label20" runat="server" Text="to" />
<asp:DropDownList ID="ddlEmployeeTo" runat="server" />
<asp:Button ID="btnCopy" runat="server" OnClick="btnCopy_Click" Text="Copy" />
<div id="fsNoApproval" runat="server">
<table id="tblgvFlow" runat="server"><tr><td></td></tr></table>
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:GridView ID="gvCopyAppFlow" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="EMP_NO" OnRowDataBound="gvAppFlow_RowDataBound"><Columns>
<asp:BoundField HeaderText="Employee" DataField="EMPNAME" />
<asp:TemplateField HeaderText="Join Date"><ItemTemplate><asp:Label ID="lblJoinDate" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Copy Flow From"><ItemTemplate><asp:DropDownList ID="ddlEmployeeFlow" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:Button ID="btnCopyAppFlow" runat="server" Text="Copy" OnClick="btnCopyAppFlow_Click" /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</div>
<lx:AjaxFileUpload ID="AsyncFileUp" runat="server" />
<input type="hidden" id="hidPath" runat="server" />
</form>
</body>
</html>
