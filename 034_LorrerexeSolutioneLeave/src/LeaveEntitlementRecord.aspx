<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveEntitlementRecord" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<table><tr id="trSearch" runat="server"><td><asp:Label ID="Label3" runat="server" Text="Employee No" />
<asp:TextBox ID="txtEmployeeNo" runat="server" />
<asp:Label ID="Label4" runat="server" Text="Employee Name" />
<asp:TextBox ID="txtEmployeeName" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></td></tr></table>
<table><tr id="trEnterprise" runat="server"><td>
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblComp" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblScheme" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table></td></tr></table>
<asp:Label ID="lblNameTitle" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnEmpList" runat="server" Text="Emp List" OnClick="btnEmpList_Click" />
<asp:Label ID="lblCodeTitle" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Panel ID="pnlLeaveInfo" runat="server" />
<asp:Label ID="lblHiredDateTitle" runat="server" Text="Hired Date: " />
<asp:Label ID="lblHiredDate" runat="server" />
<asp:Label ID="lblTotalWorkingDayTitle" runat="server" />
<asp:Label ID="lblTotalWorkingDay" runat="server" />
<asp:Label ID="lblTerminationTitle" runat="server" Visible="false" />
<asp:Label ID="lblTerminationDate" runat="server" />
<lx:WebDateChooser ID="wdcTermination" runat="server" />
<table><tr id="trEffective" runat="server"><td><asp:Label ID="lblEffDateTitle" runat="server" Text="Effective Date: " />
<asp:Label ID="lblEffDate" runat="server" /></td></tr></table>
<asp:Label ID="lblCompanyTitle" runat="server" Text="Company: " />
<asp:Label ID="lblCompany" runat="server" />
<asp:Label ID="lblLeaveSchemeTitle" runat="server" Text="Leave Scheme: " />
<asp:Label ID="lblLeaveScheme" runat="server" />
<asp:Label ID="lblDepartmentTitle" runat="server" Text="Department: " />
<asp:Label ID="lblDepartment" runat="server" />
<asp:Label ID="Label1" runat="server" Text="Full Entitlement" />
<asp:TextBox ID="txtFULL" runat="server" />
<asp:Label ID="Label2" runat="server" Text="Current Year Entitlement" />
<asp:TextBox ID="txtCurYrEnt" runat="server" />
<asp:Label ID="Label5" runat="server" Text="Adjustment" />
<asp:TextBox ID="txtAdju" runat="server" />
<asp:Label ID="Label6" runat="server" Text="B/F" />
<asp:TextBox ID="txtBF" runat="server" />
<asp:Label ID="Label7" runat="server" Text="Forfeited" />
<asp:TextBox ID="txtForfeit" runat="server" />
<lx:CustomDataGrid ID="grdEmpLvtx" runat="server" AutoGenerateColumns="false"><Columns>
<asp:BoundColumn HeaderText="Month" DataField="DESC" />
<asp:BoundColumn HeaderText="Entitled Days" DataField="ENTITLE_DAY" />
<asp:BoundColumn HeaderText="Full Entitlement" DataField="TXTOTAL" />
<asp:BoundColumn HeaderText="B/F" DataField="TXBF" />
<asp:BoundColumn HeaderText="Current Entitlement" DataField="TXENTITLE" />
<asp:BoundColumn HeaderText="YTD Entitlement" DataField="TXENTITLE_1" />
<asp:BoundColumn HeaderText="Adjustment" DataField="TXADJU" />
<asp:BoundColumn HeaderText="Forfeited" DataField="TXFORFEIT" />
<asp:BoundColumn HeaderText="Taken" DataField="TXTAKE" />
<asp:BoundColumn HeaderText="Balance" DataField="TXBALANCE" />
</Columns></lx:CustomDataGrid>
<asp:HiddenField ID="hfHiredDate" runat="server" />
<asp:HiddenField ID="hfEntMethod" runat="server" />
<asp:HiddenField ID="hfLeaveScheme" runat="server" />
<asp:HiddenField ID="hfCompanyCode" runat="server" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Panel ID="pnlEmpSearch" runat="server" />
<asp:Label ID="lblSerachTitle1" runat="server" />
<div id="ifrmEmpSearch" runat="server"></div>
<uc:EmployeeList ID="EmployeeList1" runat="server" />
</form>
</body>
</html>
