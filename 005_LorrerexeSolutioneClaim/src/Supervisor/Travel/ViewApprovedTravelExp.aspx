<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ViewApprovedTravelExp" %>
<%@ Register TagPrefix="ec" Namespace="Lorrerex.eSolution.eClaim.Core" Assembly="Lorrerex.eSolution.eClaim.Core" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Supervisor" PageName="View Approved Travel Expenses" />
<input type="hidden" id="hidLoginEmp" runat="server" />
<asp:DropDownList ID="ddlPeriod" runat="server" />
<asp:DropDownList ID="ddlMonth" runat="server" />
<asp:DropDownList ID="ddlStatus" runat="server" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvClaim" runat="server" OnRowDataBound="gvClaim_RowDataBound" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<ec:ClmTravelPopUpPanel ID="pPopup" runat="server" />
</form>
</body>
</html>
