<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseApprovalModule" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approval by Employee</title>
<script type="text/javascript">function ChangedExist(hidId, ctrl) { document.getElementById(hidId).value = '1'; }
    // A supervisor box's keys and change (the page's code names it): the row counts as changed, so Save takes it.
    function OpenUiEmployee(txtId, hidId) { document.getElementById(hidId).value = '1'; return true; }</script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <uc:DataFilter ID="ddlGrouping" runat="server" />
    <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnCopyFlow" runat="server" Text="Copy Flow" />
    <lw:UiDialog ID="uiCopyFlow" runat="server" Title="Copy Flow" />
    <lw:UiDialog ID="uiEmployeeSearch" runat="server" Title="Employee" />
    <%-- one grid per module; its columns (module, flow, category, then the approvers) are built by the page --%>
    <asp:DataList ID="dlModules" runat="server">
        <ItemTemplate>
            <h3><%# Eval("CODE") %></h3>
            <asp:HiddenField ID="hidModule" runat="server" Value='<%# Eval("CODE") %>' />
            <asp:HiddenField ID="hidFlow" runat="server" Value='<%# Eval("FLOW") %>' />
            <asp:HiddenField ID="hidCategory" runat="server" />
            <asp:HiddenField ID="hidStaticColumn" runat="server" />
            <lw:BaseCustomGridView ID="gvData" runat="server" AutoGenerateColumns="false" />
        </ItemTemplate>
    </asp:DataList>
</form>
</body>
</html>
