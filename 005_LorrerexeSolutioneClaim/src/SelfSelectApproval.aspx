<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SelfSelectApproval" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<script type="text/javascript" src="../js/jquery.blockUI.js"></script>
<div id="accordion" runat="server"></div>
<asp:RadioButton ID="rbSystemFlow" runat="server" GroupName="Flow" Text="System approval flow" /><br />
<asp:RadioButton ID="rbSelfSelect" runat="server" GroupName="Flow" Text="Select my approvers" />
<table><tr id="trSelfSelect" runat="server"><td></td></tr></table>
<br />Level 1 approver <asp:DropDownList ID="ddlLevel1" runat="server" /> stand-in <asp:DropDownList ID="ddlStandinLvl1" runat="server" />
<br />Level 2 approver <asp:DropDownList ID="ddlLevel2" runat="server" /> stand-in <asp:DropDownList ID="ddlStandinLvl2" runat="server" />
<br />Level 3 approver <asp:DropDownList ID="ddlLevel3" runat="server" /> stand-in <asp:DropDownList ID="ddlStandinLvl3" runat="server" />
<br />Level 4 approver <asp:DropDownList ID="ddlLevel4" runat="server" /> stand-in <asp:DropDownList ID="ddlStandinLvl4" runat="server" />
<br />Level 5 approver <asp:DropDownList ID="ddlLevel5" runat="server" /> stand-in <asp:DropDownList ID="ddlStandinLvl5" runat="server" />
<br /><asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
</form>
</body>
</html>
