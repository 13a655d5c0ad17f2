<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseEmployeeMailList" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Employee Mail List</title>
<script type="text/javascript">
    // the chosen mails live in hidSelected (';' separated); Confirm hands them to the opening page's SetMailList
    function mails() { var v = document.getElementById('hidSelected').value; return v ? decodeURIComponent(v).split(';').filter(function (m) { return m; }) : []; }
    function setMail(m, on) { var l = mails().filter(function (x) { return x != m; }); if (on && m) l.push(m); document.getElementById('hidSelected').value = l.join(';'); }
    function CheckRow(chk, mail) { setMail(mail, chk.checked); }
    function CheckAll(gvId, chk, all) {
        var boxes = document.getElementById(gvId).getElementsByTagName('input');
        for (var i = 0; i < boxes.length; i++) if (boxes[i].type == 'checkbox') boxes[i].checked = chk.checked;
        all.split(';').forEach(function (m) { setMail(m, chk.checked); });
    }
    function SetMailList(gvId, controlid) { if (window.parent && window.parent.SetMailList && window.parent != window) window.parent.SetMailList(mails().join(';'), controlid); return false; }
</script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <uc:DataFilter ID="dfMapping" runat="server" />
    <asp:Label ID="lblSortBy" runat="server" Text="Sort by" />
    <asp:RadioButtonList ID="rbtnSortBy" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rbtnSortBy_OnSelectedIndexChanged">
        <asp:ListItem Value="EMP_NO" Selected="True">Emp No</asp:ListItem><asp:ListItem Value="EMP_NAME">Name</asp:ListItem>
    </asp:RadioButtonList>
    <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="EMP_NO">Emp No</asp:ListItem><asp:ListItem Value="EMP_NAME">Name</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="txtSearch" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_OnClick" />
    <lw:BaseCustomGridView ID="gvEmployee" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvEmployee_RowDataBound" OnRowCommand="gvEmployee_RowCommand"
        OnRowEditing="gvEmployee_RowEditing" OnRowCancelingEdit="gvEmployee_RowCancelingEdit" OnRowUpdating="gvEmployee_RowUpdating" OnRowDeleting="gvEmployee_RowDeleting">
        <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkRow" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Mail"><ItemTemplate><asp:Label ID="lblMail" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </lw:BaseCustomGridView>
    <asp:HiddenField ID="hidSelected" runat="server" />
    <asp:Button ID="btnConfirm" runat="server" Text="Confirm" />
</form>
</body>
</html>
