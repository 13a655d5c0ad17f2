<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.MaintainApprovalFlow" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Maintain Approval Flow" />
<div id="accordion" runat="server"></div>
<asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:GridView ID="gvClaimLimit" runat="server" OnRowEditing="gvClaimLimit_RowEditing" OnRowDataBound="gvClaimLimit_RowDataBound" OnRowUpdating="gvClaimLimit_RowUpdating" OnRowCancelingEdit="gvClaimLimit_RowCancelingEdit" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="lblLimti1" runat="server" />
<lx:WebNumericEdit ID="wneClaimLimitFrom" runat="server" />
<asp:Label ID="Label2" runat="server" />
<lx:WebNumericEdit ID="wneClaimLimitTo" runat="server" />
<asp:Label ID="Label3" runat="server" />
<asp:Button ID="btnAddLimit" runat="server" OnClick="btnAddLimit_Click" />
<asp:UpdatePanel ID="upUpdateApprover" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label4" runat="server" />
<asp:DropDownList ID="ddlApproverFrom" runat="server" />
<asp:Label ID="Label5" runat="server" />
<asp:DropDownList ID="ddlNewApprover" runat="server" />
<asp:CheckBox ID="chkUpdatePendingClaim" runat="server" />
<asp:Button ID="btnUpdateApprover" runat="server" OnClick="btnUpdateApprover_Click" />
<asp:Label ID="Label6" runat="server" />
<asp:DropDownList ID="ddlAddApprover" runat="server" />
<asp:Button ID="btnAddApprover" runat="server" OnClick="btnAddApprover_Click" />
<asp:Label ID="Label7" runat="server" />
<asp:DropDownList ID="ddlDeleteApprover" runat="server" />
<asp:Button ID="btnDeleteApprover" runat="server" OnClick="btnDeleteApprover_Click" />
<asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:TextBox ID="txtFilterAppPath" runat="server" />
<asp:Label ID="Label22" runat="server" />
<asp:GridView ID="gvAppPath" runat="server" OnRowDataBound="gvAppPath_RowDataBound" OnRowEditing="gvAppPath_RowEditing" OnRowUpdating="gvAppPath_RowUpdating" OnRowCancelingEdit="gvAppPath_RowCancelingEdit" />
<asp:Label ID="lblStandInText" runat="server" />
<asp:GridView ID="gvStandIn" runat="server" OnRowDataBound="gvStandIn_RowDataBound" OnRowEditing="gvStandIn_RowEditing" OnRowUpdating="gvStandIn_RowUpdating" OnRowCancelingEdit="gvStandIn_RowCancelingEdit" />
<uc:Pager ID="custPagerAppPath" runat="server" OnPageChanged="custPagerAppPath_PageChanged" />
<asp:Label ID="Label8" runat="server" />
<asp:TextBox ID="txtAppPathName" runat="server" />
<table id="tblAppPathSetup" runat="server"><tr><td></td></tr></table>
<asp:Label ID="Label9" runat="server" />
<asp:DropDownList ID="ddlLevel1" runat="server" />
<asp:Label ID="Label14" runat="server" />
<asp:DropDownList ID="ddlStandInLevel1" runat="server" />
<asp:Label ID="Label10" runat="server" />
<asp:DropDownList ID="ddlLevel2" runat="server" />
<asp:Label ID="Label15" runat="server" />
<asp:DropDownList ID="ddlStandInLevel2" runat="server" />
<asp:Label ID="Label11" runat="server" />
<asp:DropDownList ID="ddlLevel3" runat="server" />
<asp:Label ID="Label16" runat="server" />
<asp:DropDownList ID="ddlStandInLevel3" runat="server" />
<asp:Label ID="Label12" runat="server" />
<asp:DropDownList ID="ddlLevel4" runat="server" />
<asp:Label ID="Label17" runat="server" />
<asp:DropDownList ID="ddlStandInLevel4" runat="server" />
<asp:Label ID="Label13" runat="server" />
<asp:DropDownList ID="ddlLevel5" runat="server" />
<asp:Label ID="Label18" runat="server" />
<asp:DropDownList ID="ddlStandInLevel5" runat="server" />
<asp:Label ID="Label23" runat="server" />
<asp:DropDownList ID="ddlLevel6" runat="server" />
<asp:Label ID="Label24" runat="server" />
<asp:DropDownList ID="ddlStandInLevel6" runat="server" />
<asp:Label ID="Label25" runat="server" />
<asp:DropDownList ID="ddlLevel7" runat="server" />
<asp:Label ID="Label26" runat="server" />
<asp:DropDownList ID="ddlStandInLevel7" runat="server" />
<asp:Label ID="Label27" runat="server" />
<asp:DropDownList ID="ddlLevel8" runat="server" />
<asp:Label ID="Label28" runat="server" />
<asp:DropDownList ID="ddlStandInLevel8" runat="server" />
<asp:Label ID="Label29" runat="server" />
<asp:DropDownList ID="ddlLevel9" runat="server" />
<asp:Label ID="Label30" runat="server" />
<asp:DropDownList ID="ddlStandInLevel9" runat="server" />
<asp:Label ID="Label31" runat="server" />
<asp:DropDownList ID="ddlLevel10" runat="server" />
<asp:Label ID="Label32" runat="server" />
<asp:DropDownList ID="ddlStandInLevel10" runat="server" />
<asp:Button ID="btnAddNewAppPath" runat="server" OnClick="btnAddNewAppPath_Click" />
<asp:GridView ID="gvOverview" runat="server" OnRowDataBound="gvOverview_RowDataBound" />
<asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label21" runat="server" />
<asp:DropDownList ID="ddlAFClaimType" runat="server" OnSelectedIndexChanged="ddlAFClaimType_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblAFCategory" runat="server" />
<asp:DropDownList ID="ddlAFCategory" runat="server" OnSelectedIndexChanged="ddlAFCategory_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="gvApprovalFlow" runat="server" OnRowEditing="gvApprovalFlow_RowEditing" OnRowDataBound="gvApprovalFlow_RowDataBound" OnRowUpdating="gvApprovalFlow_RowUpdating" OnRowCancelingEdit="gvApprovalFlow_RowCancelingEdit" OnRowDeleting="gvApprovalFlow_RowDeleting" />
<asp:Button ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<asp:Button ID="btnProcess" runat="server" OnClick="btnProcess_Click" />
<asp:UpdatePanel ID="updatePanelCopy" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label19" runat="server" />
<asp:DropDownList ID="ddlEmployeeFrom" runat="server" />
<asp:Label ID="Label20" runat="server" />
<asp:DropDownList ID="ddlEmployeeTo" runat="server" />
<asp:Button ID="btnCopy" runat="server" OnClick="btnCopy_Click" />
<div id="fsNoApproval" runat="server"></div>
<table id="tblgvFlow" runat="server"><tr><td></td></tr></table>
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:GridView ID="gvCopyAppFlow" runat="server" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:AjaxFileUpload ID="AsyncFileUp" runat="server" />
<input type="hidden" id="hidPath" runat="server" />
</form>
</body>
</html>
