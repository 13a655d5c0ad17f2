<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveGroupSupervisorSetup" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar1" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Button ID="btnHiddenEmpSearch" runat="server" Text="Hidden Emp Search" style="display:none" />
<asp:HiddenField ID="hidEmpCurrentPopup" runat="server" />
<asp:Panel ID="pnlEmpSearch" runat="server" Visible="false"><asp:Label ID="lblSerachTitle1" runat="server" Text="Employee Search" />
<div id="ifrmEmpSearchSub" runat="server"></div></asp:Panel>
<table><tr><td><asp:Label ID="Label1" runat="server" Text="New Group" />
<asp:TextBox ID="txtGroup" runat="server" />
<asp:Button ID="btnAddGroup" runat="server" Text="Add Group" OnClick="btnAddGroup_Click" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="Group" />
<asp:DropDownList ID="ddlGroup" runat="server" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnDelGroup" runat="server" Text="Delete Group" OnClick="btnDelGroup_Click" /></td></tr>
<tr><td><asp:Label ID="Label4" runat="server" Text="Supervisor" />
<uc:EmployeeList ID="EmployeeList1" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnAddSup" runat="server" Text="Add Supervisor" OnClick="btnAddSup_Click" /></td></tr></table>
<asp:GridView ID="gvLeaveGroupSup" runat="server" AutoGenerateColumns="false" OnRowDataBound="clGridView_RowDataBound" OnRowDeleting="clGridView_RowDeleting"><Columns>
<asp:CommandField ShowDeleteButton="true" />
<asp:BoundField HeaderText="Emp No" DataField="EMP_NO" />
<asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="ID"><ItemTemplate><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
</form>
</body>
</html>
