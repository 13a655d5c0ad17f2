<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseWizardWindow" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Wizard</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript">
    // Steps are the anchors aStep1..n the page writes (their path attribute is the step's page).
    function GoStep(d) {
        var cur = document.getElementById('<%= hidCurIndex.ClientID %>'), total = parseInt(document.getElementById('<%= hidTotalCount.ClientID %>').value, 10);
        var i = parseInt(cur.value, 10) + d;
        if (!(i >= 1 && i <= total)) return;
        $('#aStep' + cur.value).attr('class', 'done');
        $('#aStep' + i).attr('class', 'selected');
        $('#frameContent').attr('src', $('#aStep' + i).attr('path'));
        cur.value = i;
    }
</script>
<form id="form1" runat="server">
    <h3><asp:Label ID="lblTitle" runat="server" /></h3>
    <asp:HiddenField ID="hidCurIndex" runat="server" /><asp:HiddenField ID="hidTotalCount" runat="server" /><asp:HiddenField ID="hidCurFinished" runat="server" />
    <div id="dvContent" runat="server">
        <div id="dvSetupMenu" runat="server"></div>
        <div id="dvFrameContent" runat="server"><iframe id="frameContent" name="frameContent" width="100%" height="600" frameborder="0"></iframe></div>
    </div>
    <div id="dvFooter" runat="server">
        <a id="btnPrevious" runat="server" href="javascript:GoStep(-1);">Previous</a>
        <a id="btnNext" runat="server" href="javascript:GoStep(1);">Next</a>
    </div>
</form>
</body>
</html>
