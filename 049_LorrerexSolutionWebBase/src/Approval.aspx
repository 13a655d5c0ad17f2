<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseApproval" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approval Setup</title>
<script type="text/javascript">function ChangedExist(hidId, ctrl) { document.getElementById(hidId).value = '1'; }
    // A supervisor box's keys and change (the page's code names it): the row counts as changed, so Save takes it.
    function OpenUiEmployee(txtId, hidId) { document.getElementById(hidId).value = '1'; return true; }</script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table id="tblBody" runat="server"><tr><td>
        <div id="trFlowType" runat="server"><asp:Label ID="lblFlowType" runat="server" Text="Flow" /> <asp:DropDownList ID="ddlFlowType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dropDownList_SelectedIndexChanged" /></div>
        <div id="trCategory" runat="server"><asp:Label ID="lblCategory" runat="server" Text="Category" /> <asp:DropDownList ID="ddlCategory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dropDownList_SelectedIndexChanged" /></div>
        <div id="trCategoryTo" runat="server"><asp:Label ID="lblToCategory" runat="server" Text="To Category" /> <lw:BaseUiMultiSelect ID="uiToCategories" runat="server" /></div>
        <div id="trEmployee" runat="server"><uc:DataFilter ID="filter" runat="server" /></div>
        <div id="trRange" runat="server"><asp:Label ID="lblRange" runat="server" Text="Range" /> <asp:DropDownList ID="ddlRange" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dropDownList_SelectedIndexChanged" /></div>
        <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    </td></tr></table>
    <table id="pnlAdvance" runat="server"><tr><td>
        <asp:Label ID="lblSortBy" runat="server" Text="Sort by" /> <asp:DropDownList ID="ddlSortBy" runat="server"><asp:ListItem Value="EmpName" Text="Name" /><asp:ListItem Value="EmpNo" Text="Emp No" /></asp:DropDownList>
        <asp:Label ID="lblEmp" runat="server" Text="Employee" /> <asp:TextBox ID="txtEmp" runat="server" />
        <asp:Label ID="lblSup" runat="server" Text="Supervisor" /> <asp:TextBox ID="txtSup" runat="server" />
        <asp:ImageButton ID="ibtnEmpSearch" runat="server" ImageUrl="~/Images/magnify.gif" AlternateText="Search employee" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        <asp:Button ID="btnCopyFlow" runat="server" Text="Copy Flow" /> <asp:Button ID="btnChangeFlow" runat="server" Text="Change Flow" />
        <asp:Button ID="btnUploadFlow" runat="server" Text="Upload Flow" /> <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
    </td></tr></table>
    <lw:UiDialog ID="uiEmployeeSearch" runat="server" Title="Employee" />
    <lw:UiDialog ID="uiFlowCopy" runat="server" Title="Copy Flow" />
    <lw:UiDialog ID="uiCopyFlow" runat="server" Title="Copy Flow" TriggerBy="#btnCopyFlow" Url="ApprovalCopy.aspx" />
    <lw:UiDialog ID="uiChangeFlow" runat="server" Title="Change Flow" TriggerBy="#btnChangeFlow" Url="ApprovalChange.aspx" />
    <lw:UiDialog ID="uiUploadFlow" runat="server" Title="Upload Flow" TriggerBy="#btnUploadFlow" Url="ApprovalUpload.aspx" />
    <%-- the grid's first column (hidIsChanged) comes from tempGV; the others from the module's approval layout --%>
    <lw:BaseCustomGridView ID="gvData" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvData_RowDataBound" />
    <lw:BaseCustomGridView ID="tempGV" runat="server" AutoGenerateColumns="false" Visible="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:HiddenField ID="hidIsChanged" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </lw:BaseCustomGridView>
    <lw:BaseCustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
