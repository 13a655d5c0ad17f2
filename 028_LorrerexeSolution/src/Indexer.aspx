<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Indexer" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<table id="tblHeader" runat="server" visible="false"></table>
<div id="dvPageTheme" runat="server"></div>
<input type="button" id="btnSwithSkin" runat="server" />
<input type="button" id="Button1" runat="server" />
<input type="button" id="Button2" runat="server" />
<input type="button" id="Button3" runat="server" />
<input type="button" id="Button4" runat="server" />
<asp:Literal ID="litMenu" runat="server" />
<asp:Label ID="lblEmpInfo" runat="server" />
<asp:Label ID="lblLoginDateTime" runat="server" />
<asp:Label ID="lblLoginPeriod" runat="server" />
<div id="divTopFrame" runat="server" visible="false"></div>
<iframe id="topframe" runat="server"></iframe>
<div id="divMobileTopHeader" runat="server"></div>
<asp:Literal ID="litMobileMenu" runat="server" />
<ul id="ulTabWindowNav" runat="server" visible="false"></ul>
<iframe id="leftframe" runat="server"></iframe>
<asp:Literal ID="ltMenuScript" runat="server" />
<iframe name="mainframe" src="Main.aspx"></iframe>
</form>
</body>
</html>
