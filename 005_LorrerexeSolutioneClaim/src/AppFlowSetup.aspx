<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AppFlowSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.AppFlowSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<input type="hidden" id="hidValue" runat="server" />
<input type="hidden" id="approverList" runat="server" />
<div id="accordionCategory" runat="server"></div>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label1" runat="server" />
<asp:DropDownList ID="ddlCriteria1" runat="server" OnSelectedIndexChanged="ddlCriteria1_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Text="" Value="" /><asp:ListItem Text="None" Value="NONE" /><asp:ListItem Text="Cost Centre" Value="CST" /><asp:ListItem Text="Department" Value="DEP" /><asp:ListItem Text="Section" Value="SEC" /></asp:DropDownList>
<asp:Panel ID="pnlStep1" runat="server" />
<asp:GridView ID="gvCriteria1" runat="server" OnRowDataBound="gvCriteria1_RowDataBound" />
<div id="accordion" runat="server"></div>
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label2" runat="server" />
<lx:WebNumericEdit ID="wneClaimLimitFrom" runat="server" />
<lx:WebNumericEdit ID="wneClaimLimitTo" runat="server" />
<asp:Button ID="btnAddClaimLimit" runat="server" OnClick="btnAddClaimLimit_Click" />
<asp:Label ID="Label3" runat="server" />
<asp:Panel ID="pnlStep2" runat="server" />
<asp:GridView ID="gvClaimLimit" runat="server" OnRowDeleting="gvClaimLimit_RowDeleting" OnRowDataBound="gvClaimLimit_RowDataBound" AutoGenerateColumns="false" DataKeyNames="NO"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:BoundField DataField="NO" HeaderText="No" />
<asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblClaimLimitFrom" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblClaimLimitTo" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<div id="accordionApprover" runat="server"></div>
<asp:UpdatePanel ID="UpdatePanel5" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<div id="ulLeft" runat="server"></div>
<asp:Label ID="lblEmp" runat="server" />
<asp:Label ID="Label19" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Button ID="btnAddAppr" runat="server" />
<div id="ulRight" runat="server"></div>
<asp:Label ID="lblAppr" runat="server" />
<asp:Label ID="Label4" runat="server" />
<asp:TextBox ID="txtApproverCode" runat="server" />
<asp:DropDownList ID="ddlApprover" runat="server" />
<asp:CheckBox ID="chkEmail" runat="server" />
<asp:CheckBox ID="chkStandIn" runat="server" />
<asp:Button ID="btnAddApprover" runat="server" OnClick="btnAddApprover_Click" />
<asp:Panel ID="pnlApprover" runat="server" />
<asp:GridView ID="gvApprover" runat="server" OnRowDeleting="gvApprover_RowDeleting" OnRowDataBound="gvApprover_RowDataBound" AutoGenerateColumns="false" DataKeyNames="APPROVER_CODE"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:BoundField DataField="APPROVER_CODE" HeaderText="Approver" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="EMAIL_ALERT" HeaderText="Email" />
<asp:BoundField DataField="IS_STANDIN" HeaderText="Stand-in" />
</Columns></asp:GridView>
<div id="accordionAppPath" runat="server"></div>
<asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label8" runat="server" />
<asp:TextBox ID="txtAppPathName" runat="server" />
<table id="tblAppPathSetup" runat="server"><tr><td></td></tr></table>
<asp:Label ID="Label9" runat="server" />
<asp:DropDownList ID="ddlLevel1" runat="server" />
<asp:Label ID="Label14" runat="server" />
<asp:DropDownList ID="ddlStandInLevel1" runat="server" />
<asp:Label ID="Label5" runat="server" />
<asp:DropDownList ID="ddlLevel2" runat="server" />
<asp:Label ID="Label11" runat="server" />
<asp:DropDownList ID="ddlStandInLevel2" runat="server" />
<asp:Label ID="Label6" runat="server" />
<asp:DropDownList ID="ddlLevel3" runat="server" />
<asp:Label ID="Label12" runat="server" />
<asp:DropDownList ID="ddlStandInLevel3" runat="server" />
<asp:Label ID="Label7" runat="server" />
<asp:DropDownList ID="ddlLevel4" runat="server" />
<asp:Label ID="Label13" runat="server" />
<asp:DropDownList ID="ddlStandInLevel4" runat="server" />
<asp:Label ID="Label10" runat="server" />
<asp:DropDownList ID="ddlLevel5" runat="server" />
<asp:Label ID="Label15" runat="server" />
<asp:DropDownList ID="ddlStandInLevel5" runat="server" />
<asp:Label ID="Label20" runat="server" />
<asp:DropDownList ID="ddlLevel6" runat="server" />
<asp:Label ID="Label21" runat="server" />
<asp:DropDownList ID="ddlStandInLevel6" runat="server" />
<asp:Label ID="Label22" runat="server" />
<asp:DropDownList ID="ddlLevel7" runat="server" />
<asp:Label ID="Label23" runat="server" />
<asp:DropDownList ID="ddlStandInLevel7" runat="server" />
<asp:Label ID="Label24" runat="server" />
<asp:DropDownList ID="ddlLevel8" runat="server" />
<asp:Label ID="Label25" runat="server" />
<asp:DropDownList ID="ddlStandInLevel8" runat="server" />
<asp:Label ID="Label26" runat="server" />
<asp:DropDownList ID="ddlLevel9" runat="server" />
<asp:Label ID="Label27" runat="server" />
<asp:DropDownList ID="ddlStandInLevel9" runat="server" />
<asp:Label ID="Label28" runat="server" />
<asp:DropDownList ID="ddlLevel10" runat="server" />
<asp:Label ID="Label29" runat="server" />
<asp:DropDownList ID="ddlStandInLevel10" runat="server" />
<asp:Button ID="btnAddAppPath" runat="server" OnClick="btnAddAppPath_Click" />
<div id="divAppPath" runat="server"></div>
<asp:Label ID="Label30" runat="server" />
<asp:GridView ID="gvAppPath" runat="server" OnRowDataBound="gvAppPath_RowDataBound" OnRowDeleting="gvAppPath_RowDeleting" OnRowCommand="gvAppPath_RowCommand" AutoGenerateColumns="false" DataKeyNames="APP_PATH_CODE"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:BoundField DataField="APP_PATH_CODE" HeaderText="Approval Path" />
<asp:BoundField DataField="LEVEL_DESC1" HeaderText="Level 1" />
<asp:BoundField DataField="LEVEL_DESC2" HeaderText="Level 2" />
<asp:BoundField DataField="LEVEL_DESC3" HeaderText="Level 3" />
</Columns></asp:GridView>
<asp:Label ID="lblStandInText" runat="server" />
<asp:GridView ID="gvStandIn" runat="server" />
<div id="accordionAppFlow" runat="server"></div>
<asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<table id="Table1" runat="server"><tr><td></td></tr></table>
<asp:Label ID="Label16" runat="server" />
<asp:DropDownList ID="ddlClaimType" runat="server" />
<asp:Label ID="lblCategory" runat="server" />
<asp:DropDownList ID="ddlCategory" runat="server" />
<asp:Label ID="Label17" runat="server" />
<asp:DropDownList ID="ddlLimit" runat="server" />
<asp:Label ID="Label18" runat="server" />
<asp:DropDownList ID="ddlAppPath" runat="server" />
<asp:Button ID="btnAddFinalApproval" runat="server" OnClick="FinalApproval_Click" />
<asp:CheckBox ID="chkSelf" runat="server" />
<div id="divFinalApproval" runat="server"></div>
<asp:GridView ID="gvFinalApproval" runat="server" OnRowDataBound="gvFinalApproval_RowDataBound" OnRowDeleting="gvFinalApproval_RowDeleting" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimType" runat="server" Text='<%# Eval("CLAIM_TYPE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="lblGvCategory" runat="server" Text='<%# Eval("CATEGORY") %>' /> <asp:Label ID="lblLimitFrom" runat="server" /> - <asp:Label ID="lblLimitTo" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="APP_PATH_CODE" HeaderText="Approval Path" />
</Columns></asp:GridView>
<asp:Button ID="btnFinish" runat="server" OnClick="btnFinish_Click" />
</form>
</body>
</html>
