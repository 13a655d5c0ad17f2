<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eCrew.Setup.AccessSetup" %>
<%@ Register TagPrefix="ec" TagName="CrewList" Src="~/eCrew/UserControl/CrewList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head runat="server"><title>Crew Access Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
<script type="text/javascript">
    // The supervisor columns' search buttons (AccessSetup.aspx.cs): CallCrewPopUp(crew field, more query) loads the crew
    // search pane for that field, whose picked row fills it; showPopupViaClient (their click handler) keeps the
    // button from posting the page; ClearValue empties a field (the clear buttons).
    function CallCrewPopUp(ctl, more) { document.getElementById('ifrmCrewSearch').src = '../Tool/CrewSearch.aspx?mode=all&call_control_name=' + ctl + more; }
    function showPopupViaClient(e) { e.preventDefault(); }
    function ClearValue(id) { document.getElementById(id).value = ''; }
    // The header's Copy All buttons (CopySup1ToAll, CopySup2ToAll, CopySup3ToAll): the header's supervisor (code, name) goes
    // into that column's fields of every row of the grid.
    function CopyToRows(grid, from, field, part) {
        var v = document.getElementById(from).value;
        $('#' + grid + ' [id*="_' + field + '_"]' + (part ? '[id*="_' + part + '_"]' : '')).each(function () { if (!this.disabled) this.value = v; });
        return false;
    }
    function CopySup1ToAll(grid, code, name) { CopyToRows(grid, code, 'elSup1', 'txtCode'); return CopyToRows(grid, name, 'elSup1', 'txtValue'); }
    function CopySup2ToAll(grid, code, name) { CopyToRows(grid, code, 'txtSup2Code'); return CopyToRows(grid, name, 'txtSup2Desc'); }
    function CopySup3ToAll(grid, code, name) { CopyToRows(grid, code, 'elSup3', 'txtCode'); return CopyToRows(grid, name, 'elSup3', 'txtValue'); }
</script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" Style="display:none"><asp:Image ID="imgLoading" runat="server" /><asp:Label ID="Label1" runat="server" Text="Loading..." /></asp:Panel>
<lx:AjaxModelPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlCrewSearch" />
<asp:Panel ID="pnlCrewSearch" runat="server"><asp:Label ID="lblSerachTitle1" runat="server" Text="Crew Search" />
<iframe id="ifrmCrewSearch" runat="server" src="../Tool/CrewSearch.aspx?mode=all"></iframe></asp:Panel>
<div id="divHiddenCtrls" runat="server"></div>
<asp:Button ID="btnTemp" runat="server" Text="Temp" Visible="false" />
<asp:DropDownList ID="ddlEmployees" runat="server" Style="display:none" />
<asp:DropDownList ID="ddlSup2Role" runat="server" Style="display:none" />
<table><tr id="trGridView" runat="server"><td></td></tr></table>
<asp:GridView ID="gvAccessSetup" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateField HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSub" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Setup Code"><ItemTemplate><asp:HiddenField ID="hidSetUpCode" runat="server" Value='<%# Eval("CODE") %>' /><asp:HiddenField ID="hidApprovalFlowID" runat="server" Value='<%# Eval("APPROVAL_ID") %>' /><asp:Label ID="lblSetUpDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sup1"><HeaderTemplate><asp:Label ID="lblSup1Header" runat="server" Text="Sup 1" /><ec:CrewList ID="elMainSup1" runat="server" /><asp:ImageButton ID="ibtnMainSup1" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" /><asp:Button ID="btnSup1CopyAll" runat="server" Text="Copy All" /></HeaderTemplate><ItemTemplate><ec:CrewList ID="elSup1" runat="server" /><asp:HiddenField ID="hidSup1" runat="server" Value='<%# Eval("SUP1") %>' /><asp:ImageButton ID="ibtnSup1" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" /><asp:ImageButton ID="ibtnClearSup1" runat="server" ImageUrl="~/img/clear.gif" AlternateText="Clear" ToolTip="Clear" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sup2"><HeaderTemplate><asp:Label ID="lblSup2Header" runat="server" Text="Sup 2" /><asp:TextBox ID="txtMainSup2Code" runat="server" /><asp:TextBox ID="txtMainSup2" runat="server" /><asp:Button ID="btnSup2CopyAll" runat="server" Text="Copy All" /></HeaderTemplate><ItemTemplate><asp:TextBox ID="txtSup2Code" runat="server" Text='<%# Eval("SUP2") %>' /><asp:TextBox ID="txtSup2Desc" runat="server" /><asp:ImageButton ID="ibtnClearSup2" runat="server" ImageUrl="~/img/clear.gif" AlternateText="Clear" ToolTip="Clear" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Sup3"><HeaderTemplate><asp:Label ID="lblSup3Header" runat="server" Text="Sup 3" /><ec:CrewList ID="elMainSup3" runat="server" /><asp:ImageButton ID="ibtnMainSup3" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" /><asp:Button ID="btnSup3CopyAll" runat="server" Text="Copy All" /></HeaderTemplate><ItemTemplate><ec:CrewList ID="elSup3" runat="server" /><asp:HiddenField ID="hidSup3" runat="server" Value='<%# Eval("SUP3") %>' /><asp:ImageButton ID="ibtnSup3" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" /><asp:ImageButton ID="ibtnClearSup3" runat="server" ImageUrl="~/img/clear.gif" AlternateText="Clear" ToolTip="Clear" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Label ID="lblFromToDate" runat="server" Text="Date (From / To)" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:CheckBox ID="chkIncludingPending" runat="server" Visible="false" />
<asp:Button ID="btnRegenerateApprovers" runat="server" Text="Regenerate Approvers" OnClick="btnRegenerateApprovers_Click" />
<lx:WebDateChooser ID="wdcToday" runat="server" Style="display:none" />
</form>
</body>
</html>
