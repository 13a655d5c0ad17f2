<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.UserSettingChild" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="User Setting" />
<div id="divTop" runat="server"></div>
<asp:Label ID="lblEmp" runat="server" />
<asp:Button ID="btnRemove" runat="server" OnOnClick="btnRemove_OnClick" />
<asp:DropDownList ID="ddlFlowGroup" runat="server" />
<asp:DropDownList ID="ddlQuery" runat="server" />
<asp:Panel ID="pnlData" runat="server" />
<lx:TSButton ID="btnSave" runat="server" OnClick="btnSave_Click" />
</form>
</body>
</html>
