<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.UserSettingChild" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="User Setting" />
<div id="divTop" runat="server"></div>
<asp:Label ID="lblEmp" runat="server" />
<asp:Button ID="btnRemove" runat="server" OnClick="btnRemove_OnClick" Text="Remove" />
<asp:DropDownList ID="ddlFlowGroup" runat="server" DataTextField="sFlowGroupDesc" DataValueField="sFlowGroup" AutoPostBack="true" />
<asp:DropDownList ID="ddlQuery" runat="server" DataTextField="sQueryDesc" DataValueField="sQueryCode" AutoPostBack="true" />
<asp:Panel ID="pnlData" runat="server" />
<lx:TSButton ID="btnSave" runat="server" OnClick="btnSave_Click" Text="Save" />
</form>
</body>
</html>
