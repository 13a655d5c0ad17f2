<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SelfSelectApproval" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<div id="accordion" runat="server"></div>
<asp:RadioButton ID="rbSystemFlow" runat="server" />
<asp:RadioButton ID="rbSelfSelect" runat="server" />
<table><tr id="trSelfSelect" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlLevel1" runat="server" />
<asp:DropDownList ID="ddlLevel2" runat="server" />
<asp:DropDownList ID="ddlLevel3" runat="server" />
<asp:DropDownList ID="ddlLevel4" runat="server" />
<asp:DropDownList ID="ddlLevel5" runat="server" />
<asp:DropDownList ID="ddlStandinLvl1" runat="server" />
<asp:DropDownList ID="ddlStandinLvl2" runat="server" />
<asp:DropDownList ID="ddlStandinLvl3" runat="server" />
<asp:DropDownList ID="ddlStandinLvl4" runat="server" />
<asp:DropDownList ID="ddlStandinLvl5" runat="server" />
<asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" />
</form>
</body>
</html>
