<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseMaintain" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Maintain</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    Password <asp:TextBox ID="txtPwd" runat="server" /> <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" />
    <div id="dvMain" runat="server">
        <ul>
            <li id="liTable" runat="server"><a id="tblLink" href="#tableFrame">Table</a></li>
            <li id="liData" runat="server"><a href="#dataFrame">Data</a></li>
            <li id="liP" runat="server"><a href="#pFrame">P</a></li>
            <li id="liTableToScript" runat="server"><a href="#scriptFrame">Table to Script</a></li>
            <li id="liScriptToZip" runat="server"><a href="#fileFrame">Script to Zip</a></li>
            <li id="liScriptToIndex" runat="server"><a href="#indexFrame">Index</a></li>
        </ul>
        <iframe id="tableFrame"></iframe><iframe id="dataFrame"></iframe><iframe id="pFrame"></iframe>
        <iframe id="scriptFrame"></iframe><iframe id="fileFrame"></iframe><iframe id="indexFrame"></iframe>
    </div>
</form>
</body>
</html>
