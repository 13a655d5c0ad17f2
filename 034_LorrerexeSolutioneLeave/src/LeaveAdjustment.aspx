<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveAdjustment" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:EmployeeList ID="EmployeeList1" runat="server" />
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<table><tr id="trEntpSetup" runat="server"><td></td></tr></table>
<asp:Label ID="lblComp" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup2" runat="server"><td></td></tr></table>
<asp:Label ID="lblScheme" runat="server" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblEmp" runat="server" />
<asp:DropDownList ID="ddlEmp" runat="server" OnSelectedIndexChanged="ddlEmp_SelectedIndexChanged" AutoPostBack="true" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" />
<asp:Button ID="btnEmpList" runat="server" Text="Emp List" OnClick="btnEmpList_Click" />
<asp:Label ID="lblCode" runat="server" />
<asp:DropDownList ID="ddlCode" runat="server" OnSelectedIndexChanged="ddlCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="clGridView" runat="server" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowCommand="clGridView_RowCommand" OnRowDataBound="clGridView_RowDataBound" OnRowDeleting="clGridView_RowDeleting" OnRowEditing="clGridView_RowEditing" OnRowUpdating="clGridView_RowUpdating" />
<asp:Label ID="lblErrorMsg" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Panel ID="pnlEmpSearch" runat="server" />
<asp:Label ID="lblSerachTitle1" runat="server" />
<div id="ifrmEmpSearch" runat="server"></div>
</form>
</body>
</html>
