<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmpApprovalFlows" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Employee Approval Flows" />
<asp:DropDownList ID="ddlEmpNo" runat="server" OnOnSelectedIndexChanged="ddlEmpNo_OnSelectedIndexChanged" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvEmpApproval" runat="server" OnRowEditing="gvEmpApproval_RowEditing" OnRowDataBound="gvEmpApproval_RowDataBound" OnRowUpdating="gvEmpApproval_RowUpdating" OnRowCancelingEdit="gvEmpApproval_RowCancelingEdit" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
