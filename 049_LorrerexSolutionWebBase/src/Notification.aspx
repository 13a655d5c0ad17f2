<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseNotification" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Notification</title>
<script type="text/javascript">
    function CheckAll(gridId, chk) { var boxes = document.getElementById(gridId).getElementsByTagName('input'); for (var i = 0; i < boxes.length; i++) if (boxes[i].type == 'checkbox') boxes[i].checked = chk.checked; }
    function OpenDetailDialog(crit) { window.open('NotificationDetail.aspx?' + crit, '', ''); }
</script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <%-- Send mails the first ticked row; while the code leaves hidProcess at 1, the next row goes by Continue. --%>
    <script type="text/javascript">
        Sys.WebForms.PageRequestManager.getInstance().add_endRequest(function () { if (document.getElementById('<%= hidProcess.ClientID %>').value == '1') document.getElementById('<%= btnProcess.ClientID %>').click(); });
    </script>
    <table>
        <tr><td><asp:Label ID="lblValue" runat="server" Text="Value" /></td><td><asp:DropDownList ID="ddlValue" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlValue_SelectedIndexChanged" /></td></tr>
        <tr><td><asp:Label ID="lblMode" runat="server" Text="Mode" /></td><td><asp:DropDownList ID="ddlMode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlValue_SelectedIndexChanged">
            <asp:ListItem Value="" Text="" /><asp:ListItem Value="batch" Text="Batch" /></asp:DropDownList></td></tr>
        <tr id="trUrl" runat="server"><td>Url</td><td><asp:Label ID="lblUrl" runat="server" /></td></tr>
    </table>
    <lw:BaseCustomGridView ID="gvMail" runat="server" AutoGenerateColumns="false" OnRowCommand="gvMail_RowCommand" OnRowDataBound="gvMail_RowDataBound"
        OnRowEditing="gvMail_RowEditing" OnRowCancelingEdit="gvMail_RowCancelingEdit" OnRowUpdating="gvMail_RowUpdating" OnRowDeleting="gvMail_RowDeleting">
        <Columns>
            <asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkRow" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:ImageButton ID="btnDetail" runat="server" AlternateText="Detail" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Subject"><ItemTemplate><asp:Label ID="lblSubject" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblTo" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Cc"><ItemTemplate><asp:Label ID="lblCc" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Bcc"><ItemTemplate><asp:Label ID="lblBcc" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </lw:BaseCustomGridView>
    <asp:UpdatePanel ID="upProgressBar" runat="server">
        <ContentTemplate>
            <div id="divProgressBar" runat="server" style="width:0%;background:#6a6"><asp:Label ID="lblProgressBar" runat="server" /></div>
            <asp:HiddenField ID="hidProcess" runat="server" /><asp:HiddenField ID="hidNo" runat="server" /><asp:HiddenField ID="hidIndex" runat="server" />
            <asp:Label ID="lblErrorMsg" runat="server" />
            <asp:Button ID="btnSend" runat="server" Text="Send" OnClick="btnSend_Click" />
            <asp:Button ID="btnProcess" runat="server" Text="Continue" OnClick="btnProcess_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <lw:BaseUiDialog ID="udDetail" runat="server" Title="Mail" />
</form>
</body>
</html>
