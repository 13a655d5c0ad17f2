<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AppFlowSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.AppFlowSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" OnAsyncPostBackError="ScriptManager1_AsyncPostBackError" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" ModuleName="Setup" PageName="Approval Flow Setup" />
<input type="hidden" id="hidValue" runat="server" />
<input type="hidden" id="approverList" runat="server" />
<div id="accordionCategory" runat="server"><h3>Step 1: Approval Category</h3></div>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label1" runat="server" Text="Route claims by" />
<asp:DropDownList ID="ddlCriteria1" runat="server" OnSelectedIndexChanged="ddlCriteria1_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Text="" Value="" /><asp:ListItem Text="None" Value="NONE" /><asp:ListItem Text="Cost Centre" Value="CST" /><asp:ListItem Text="Department" Value="DEP" /><asp:ListItem Text="Section" Value="SEC" /></asp:DropDownList>
<asp:Panel ID="pnlStep1" runat="server" />
<asp:GridView ID="gvCriteria1" runat="server" OnRowDataBound="gvCriteria1_RowDataBound" AutoGenerateColumns="false"><Columns>
<asp:TemplateField HeaderText="Use"><ItemTemplate><input type="checkbox" name="chkCategory" value='<%# Eval("CODE").ToString().Trim() + "|" + Eval("DESC").ToString().Trim() %>' onclick="SetCategory()" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="CODE" HeaderText="Code" />
<asp:BoundField DataField="DESC" HeaderText="Description" />
</Columns></asp:GridView>
<div id="accordion" runat="server"><h3>Step 2: Claim Limits</h3></div>
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label2" runat="server" Text="Claim limit from" />
<lx:WebNumericEdit ID="wneClaimLimitFrom" runat="server" />
<asp:Label ID="Label3" runat="server" Text="to" />
<lx:WebNumericEdit ID="wneClaimLimitTo" runat="server" />
<asp:Button ID="btnAddClaimLimit" runat="server" OnClick="btnAddClaimLimit_Click" Text="Add Limit" />
<asp:Panel ID="pnlStep2" runat="server" />
<asp:GridView ID="gvClaimLimit" runat="server" OnRowDeleting="gvClaimLimit_RowDeleting" OnRowDataBound="gvClaimLimit_RowDataBound" AutoGenerateColumns="false" DataKeyNames="NO"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:BoundField DataField="NO" HeaderText="No" />
<asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblClaimLimitFrom" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblClaimLimitTo" runat="server" /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<div id="accordionApprover" runat="server"><h3>Step 3: Approvers</h3></div>
<asp:UpdatePanel ID="UpdatePanel5" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="lblEmp" runat="server" Text="Pick each approver and Add (click a name below to take it off), then Confirm Approvers." />
<div id="ulLeft" runat="server"></div>
<asp:Label ID="Label19" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Button ID="btnAddAppr" runat="server" Text="Add" OnClientClick="return AddApprover();" />
<asp:Label ID="lblAppr" runat="server" Text="Approvers:" />
<ul id="ulRight" runat="server"></ul>
<asp:Label ID="Label4" runat="server" Visible="false" />
<asp:TextBox ID="txtApproverCode" runat="server" Visible="false" />
<asp:DropDownList ID="ddlApprover" runat="server" Visible="false" />
<asp:CheckBox ID="chkEmail" runat="server" Visible="false" />
<asp:CheckBox ID="chkStandIn" runat="server" Visible="false" />
<asp:Button ID="btnAddApprover" runat="server" OnClick="btnAddApprover_Click" Text="Confirm Approvers" />
<asp:Panel ID="pnlApprover" runat="server" />
<asp:GridView ID="gvApprover" runat="server" OnRowDeleting="gvApprover_RowDeleting" OnRowDataBound="gvApprover_RowDataBound" AutoGenerateColumns="false" DataKeyNames="APPROVER_CODE"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:BoundField DataField="APPROVER_CODE" HeaderText="Approver" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="EMAIL_ALERT" HeaderText="Email" />
<asp:BoundField DataField="IS_STANDIN" HeaderText="Stand-in" />
</Columns></asp:GridView>
<div id="accordionAppPath" runat="server"><h3>Step 4: Approval Paths</h3></div>
<asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label8" runat="server" Text="Approval path name" />
<asp:TextBox ID="txtAppPathName" runat="server" />
<table id="tblAppPathSetup" runat="server"><tr><td></td></tr></table>
<br /><asp:Label ID="Label9" runat="server" Text="Level 1" />
<asp:DropDownList ID="ddlLevel1" runat="server" />
<asp:Label ID="Label14" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel1" runat="server" />
<br /><asp:Label ID="Label5" runat="server" Text="Level 2" />
<asp:DropDownList ID="ddlLevel2" runat="server" />
<asp:Label ID="Label11" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel2" runat="server" />
<br /><asp:Label ID="Label6" runat="server" Text="Level 3" />
<asp:DropDownList ID="ddlLevel3" runat="server" />
<asp:Label ID="Label12" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel3" runat="server" />
<br /><asp:Label ID="Label7" runat="server" Text="Level 4" />
<asp:DropDownList ID="ddlLevel4" runat="server" />
<asp:Label ID="Label13" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel4" runat="server" />
<br /><asp:Label ID="Label10" runat="server" Text="Level 5" />
<asp:DropDownList ID="ddlLevel5" runat="server" />
<asp:Label ID="Label15" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel5" runat="server" />
<br /><asp:Label ID="Label20" runat="server" Text="Level 6" />
<asp:DropDownList ID="ddlLevel6" runat="server" />
<asp:Label ID="Label21" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel6" runat="server" />
<br /><asp:Label ID="Label22" runat="server" Text="Level 7" />
<asp:DropDownList ID="ddlLevel7" runat="server" />
<asp:Label ID="Label23" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel7" runat="server" />
<br /><asp:Label ID="Label24" runat="server" Text="Level 8" />
<asp:DropDownList ID="ddlLevel8" runat="server" />
<asp:Label ID="Label25" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel8" runat="server" />
<br /><asp:Label ID="Label26" runat="server" Text="Level 9" />
<asp:DropDownList ID="ddlLevel9" runat="server" />
<asp:Label ID="Label27" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel9" runat="server" />
<br /><asp:Label ID="Label28" runat="server" Text="Level 10" />
<asp:DropDownList ID="ddlLevel10" runat="server" />
<asp:Label ID="Label29" runat="server" Text="Stand-in" />
<asp:DropDownList ID="ddlStandInLevel10" runat="server" />
<br /><asp:Button ID="btnAddAppPath" runat="server" OnClick="btnAddAppPath_Click" Text="Add Approval Path" />
<div id="divAppPath" runat="server"></div>
<asp:Label ID="Label30" runat="server" Text="Approval paths" />
<asp:GridView ID="gvAppPath" runat="server" OnRowDataBound="gvAppPath_RowDataBound" OnRowDeleting="gvAppPath_RowDeleting" OnRowCommand="gvAppPath_RowCommand" AutoGenerateColumns="false" DataKeyNames="APP_PATH_CODE"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:BoundField DataField="APP_PATH_CODE" HeaderText="Approval Path" />
<asp:BoundField DataField="LEVEL_DESC1" HeaderText="Level 1" />
<asp:BoundField DataField="LEVEL_DESC2" HeaderText="Level 2" />
<asp:BoundField DataField="LEVEL_DESC3" HeaderText="Level 3" />
</Columns></asp:GridView>
<asp:Label ID="lblStandInText" runat="server" Text="Stand-ins" />
<asp:GridView ID="gvStandIn" runat="server" AutoGenerateColumns="false"><Columns>
<asp:BoundField DataField="APP_PATH_CODE" HeaderText="Approval Path" />
<asp:BoundField DataField="STANDIN_LEVEL_DESC1" HeaderText="Level 1" />
<asp:BoundField DataField="STANDIN_LEVEL_DESC2" HeaderText="Level 2" />
<asp:BoundField DataField="STANDIN_LEVEL_DESC3" HeaderText="Level 3" />
</Columns></asp:GridView>
<div id="accordionAppFlow" runat="server"><h3>Step 5: Approval Flows</h3></div>
<asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<table id="Table1" runat="server"><tr><td></td></tr></table>
<asp:Label ID="Label16" runat="server" Text="Claim type" />
<asp:DropDownList ID="ddlClaimType" runat="server" />
<asp:Label ID="lblCategory" runat="server" Text="Category" />
<asp:DropDownList ID="ddlCategory" runat="server" />
<asp:Label ID="Label17" runat="server" Text="Claim limit" />
<asp:DropDownList ID="ddlLimit" runat="server" />
<asp:Label ID="Label18" runat="server" Text="Approval path" />
<asp:DropDownList ID="ddlAppPath" runat="server" />
<asp:Button ID="btnAddFinalApproval" runat="server" OnClick="FinalApproval_Click" Text="Add Flow" />
<br /><asp:CheckBox ID="chkSelf" runat="server" Text="Route each employee's claims by his own {0} only" />
<div id="divFinalApproval" runat="server"></div>
<asp:GridView ID="gvFinalApproval" runat="server" OnRowDataBound="gvFinalApproval_RowDataBound" OnRowDeleting="gvFinalApproval_RowDeleting" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Claim Type"><ItemTemplate><asp:Label ID="lblClaimType" runat="server" Text='<%# Eval("CLAIM_TYPE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="lblGvCategory" runat="server" Text='<%# Eval("CATEGORY") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Claim Limit"><ItemTemplate><asp:Label ID="lblLimitFrom" runat="server" /> - <asp:Label ID="lblLimitTo" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="APP_PATH_CODE" HeaderText="Approval Path" />
</Columns></asp:GridView>
<asp:Button ID="btnFinish" runat="server" OnClick="btnFinish_Click" Text="Finish" />
</form>
<script type="text/javascript">
// Approval Flow Setup's own functions: the categories picked in step 1 go to hidValue ("code|desc^code|desc"), the
// approvers picked in step 3 to approverList ("E001,E002"), which the page's postbacks read.
function SetCategory() {
    var boxes = document.getElementsByName('chkCategory'), list = [];
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) list.push(boxes[i].value);
    document.getElementById('<%= hidValue.ClientID %>').value = document.getElementById('<%= ddlCriteria1.ClientID %>').value == 'NONE' ? 'NONE|None' : list.join('^');
}
function AddApprover() {
    var id = document.getElementById('<%= ddlEmployee.ClientID %>').value, ids = ApproverIds();
    if (id != '' && ids.indexOf(id) < 0) ids.push(id);
    document.getElementById('<%= approverList.ClientID %>').value = ids.join(',');
    ShowApprovers();
    return false;
}
function ApproverIds() {
    var value = document.getElementById('<%= approverList.ClientID %>').value;
    return value == '' ? [] : value.split(',');
}
function ShowApprovers() {
    var ul = document.getElementById('<%= ulRight.ClientID %>'), ddl = document.getElementById('<%= ddlEmployee.ClientID %>'), ids = ApproverIds();
    ul.innerHTML = '';
    for (var i = 0; i < ids.length; i++) {
        var li = document.createElement('li');
        li.className = 'ui-state-default';
        li.setAttribute('ItemID', ids[i]);
        for (var j = 0; j < ddl.options.length; j++) if (ddl.options[j].value == ids[i]) li.innerHTML = ddl.options[j].text;
        li.onclick = function () {
            var rest = ApproverIds(), at = rest.indexOf(this.getAttribute('ItemID'));
            rest.splice(at, 1);
            document.getElementById('<%= approverList.ClientID %>').value = rest.join(',');
            ShowApprovers();
        };
        ul.appendChild(li);
    }
}
(function () {
    var hid = document.getElementById('<%= hidValue.ClientID %>'), boxes = document.getElementsByName('chkCategory');
    for (var i = 0; i < boxes.length; i++) boxes[i].checked = ('^' + hid.value + '^').indexOf('^' + boxes[i].value + '^') >= 0;
    if (document.getElementById('<%= ddlCriteria1.ClientID %>').value == 'NONE') SetCategory();
    ShowApprovers();
})();
</script>
</body>
</html>
