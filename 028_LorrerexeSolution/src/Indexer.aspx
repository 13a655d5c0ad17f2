<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Indexer" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body style="margin:0">
<form id="form1" runat="server" style="height:100vh;display:flex;flex-direction:column">
<table id="tblHeader" runat="server" visible="false"><tr><td>
<div id="dvPageTheme" runat="server" style="display:none">
<input type="button" id="btnSwithSkin" runat="server" value="Switch Skin" />
<input type="button" id="Button1" runat="server" />
<input type="button" id="Button2" runat="server" />
<input type="button" id="Button3" runat="server" />
<input type="button" id="Button4" runat="server" />
</div>
<asp:Label ID="lblEmpInfo" runat="server" />
<asp:Label ID="lblLoginDateTime" runat="server" />
<asp:Label ID="lblLoginPeriod" runat="server" /></td></tr>
<tr><td><asp:Literal ID="litMenu" runat="server" /></td></tr></table>
<div id="divTopFrame" runat="server" visible="false"><iframe id="topframe" runat="server" style="width:100%;height:100%;border:0"></iframe></div>
<div id="divMobileTopHeader" runat="server"></div>
<asp:Literal ID="litMobileMenu" runat="server" />
<ul id="ulTabWindowNav" runat="server" visible="false"></ul>
<div style="flex:1;display:flex">
<iframe id="leftframe" name="leftframe" runat="server" style="height:100%;border:0;"></iframe>
<iframe name="mainframe" src="Main.aspx" style="flex:1;height:100%;border:0"></iframe>
</div>
<asp:Literal ID="ltMenuScript" runat="server" />
</form>
</body>
</html>
