<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SupervisorAccessSetup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Supervisor Access Setup" />
<div id="divTop" runat="server"></div>
<asp:RadioButtonList ID="rdbAccess" runat="server" />
<asp:TextBox ID="txtFilter" runat="server" />
<div id="divGrid" runat="server"></div>
<asp:GridView ID="gvAccess" runat="server" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnSave" runat="server" OnClick="btnSave_Click" />
<asp:GridView ID="gvApprover" runat="server" OnRowDataBound="gvApprover_RowDataBound" />
<uc:Pager ID="custPager2" runat="server" />
<lx:TSButton ID="btnSaveApprover" runat="server" OnClick="btnSaveApprover_Click" />
</form>
</body>
</html>
