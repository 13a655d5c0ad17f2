<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ViewApprovedTravel" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Supervisor" PageName="View Approved Travel Request" />
<input type="hidden" id="hidLoginEmp" runat="server" />
<asp:DropDownList ID="ddlPeriod" runat="server" />
<asp:DropDownList ID="ddlMonth" runat="server" />
<asp:DropDownList ID="ddlStatus" runat="server" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvTravel" runat="server" OnRowDataBound="gvTravel_RowDataBound" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSPopupPanel ID="pPopup" runat="server" />
</form>
</body>
</html>
