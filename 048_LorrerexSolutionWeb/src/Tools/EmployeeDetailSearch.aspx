<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Tools.EmployeeDetailSearch" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Employee Search</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript">
    // The keyword box's watermark, and the picks handed to the opener (the code names these; the opener
    // defines setEmpInfo<call_control_name>, and getSelectedValues/getSelectedDescs<call_control_name> for a multiple pick).
    function OnFocus(id, text) { var t = document.getElementById(id); if (t.value == text) t.value = ''; t.className = 'normal'; }
    function OnBlur(id, text) { var t = document.getElementById(id); if (t.value == '') { t.value = text; t.className = 'watermark'; } }
    function field(id) { return document.querySelector('[id$=' + id + ']'); }
    function list(id) { return field(id).value == '' ? [] : field(id).value.split(','); }
    function setEmpInfo(empNo, empName, ctrl) { parent['setEmpInfo' + ctrl](empNo, empName); if (typeof CloseDialog == 'function') CloseDialog(); }
    function MultiSelect(row, css, ctrl, empNo, empName, chkId) {
        var codes = list('hidMultiCodes'), descs = list('hidMultiDescs'), i = codes.indexOf(empNo);
        if (i < 0) { codes.push(empNo); descs.push(empName); } else { codes.splice(i, 1); descs.splice(i, 1); }
        field('hidMultiCodes').value = codes.join(','); field('hidMultiDescs').value = descs.join(',');
        document.getElementById(chkId).checked = i < 0;
        row.className = i < 0 ? 'grid-view-default-selected-row' : css;
    }
    function SelectRows() {
        var codes = list('hidMultiCodes').map(function (c) { return decodeURIComponent(c.replace(/\+/g, ' ')); });
        document.querySelectorAll('[id$=lblEMP_NO], [id*=_lblEMP_NO_]').forEach(function (l) {
            var row = l.closest('tr'), chk = row.querySelector('input[type=checkbox]');
            if (chk) chk.checked = codes.indexOf(l.textContent.trim()) >= 0;
        });
    }
    function SelectEmployees() {
        parent['setEmpInfo' + field('hidCallCodeControl').value](field('hidMultiCodes').value, field('hidMultiDescs').value);
        if (typeof CloseDialog == 'function') CloseDialog();
        return false;
    }
    window.addEventListener('load', SelectRows);
</script>
<form id="form1" runat="server">
    <asp:Panel ID="pnlSmartSearch" runat="server">
        <asp:DropDownList ID="ddlSearchBy" runat="server" /> <asp:TextBox ID="txtKeyWord" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    </asp:Panel>
    <asp:Panel ID="pnlAdvacedSearch" runat="server">
        <div id="divCrossDb" runat="server"><asp:CheckBox ID="chkCrossDB" runat="server" Text="All databases" /></div>
        <table><tr>
            <td id="tdCompany" runat="server"><asp:Label ID="lblCompany" runat="server" Text="Company" /> <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" /></td>
            <td><asp:Label ID="lblFilterBy" runat="server" Text="Filter by" /> <asp:DropDownList ID="ddlFilterBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" /></td>
            <td id="tdFilter" runat="server"><asp:Label ID="lblFilter1" runat="server" /> <asp:DropDownList ID="ddlFilter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged" />
                <asp:DropDownList ID="ddlFilter1" runat="server" /></td>
        </tr></table>
    </asp:Panel>
    <lw:CustomGridView ID="gvData" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnRowDataBound="gvData_RowDataBound" />
    <lw:CustomGridView ID="tempGV" runat="server" AutoGenerateColumns="false" Visible="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkChk" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </lw:CustomGridView>
    <uc:CustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
    <asp:Button ID="btnSelect" runat="server" Text="Select" OnClientClick="return SelectEmployees();" />
    <asp:HiddenField ID="hidMultiCodes" runat="server" /><asp:HiddenField ID="hidMultiDescs" runat="server" />
    <asp:HiddenField ID="hidValCtrlName" runat="server" /><asp:HiddenField ID="hidTxtCtrlName" runat="server" />
    <asp:HiddenField ID="hidCallCodeControl" runat="server" />
</form>
</body>
</html>
