<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveGroupApprovalSetup" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Button ID="btnHiddenEmpSearch" runat="server" Text="Hidden Emp Search" style="display:none" />
<asp:HiddenField ID="hidEmpCurrentPopup" runat="server" />
<asp:Panel ID="pnlEmpSearch" runat="server" Visible="false"><asp:Label ID="lblSerachTitle1" runat="server" Text="Employee Search" />
<div id="ifrmEmpSearchSub" runat="server"></div></asp:Panel>
<table id="tblBody" runat="server"><tr><td><asp:Label ID="lblGroup" runat="server" />
<asp:DropDownList ID="ddlGroup" runat="server" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" AutoPostBack="true" /></td></tr>
<tr id="trGroup2" runat="server" visible="false"><td><asp:Label ID="lblGroup2" runat="server" />
<asp:DropDownList ID="ddlGroup2" runat="server" OnSelectedIndexChanged="ddlGroup2_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table id="tblApprovalFlow" runat="server"><tr><td colspan="2"><asp:Label ID="lblTitle1" runat="server" Text="Approval Flow" /></td></tr>
<tr><td><asp:Label ID="Label1" runat="server" Text="Supervisor 1" />
<asp:TextBox ID="txtSup1" runat="server" />
<asp:Label ID="lblSup1" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList1" runat="server" Visible="false" /></td>
<td><asp:Label ID="Label8" runat="server" Text="Stand-In 1" />
<asp:TextBox ID="txtStin1" runat="server" />
<asp:Label ID="lblStin1" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch6" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList6" runat="server" Visible="false" /></td></tr>
<tr><td><asp:Label ID="Label2" runat="server" Text="Supervisor 2" />
<asp:TextBox ID="txtSup2" runat="server" />
<asp:Label ID="lblSup2" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch2" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList2" runat="server" Visible="false" /></td>
<td><asp:Label ID="Label9" runat="server" Text="Stand-In 2" />
<asp:TextBox ID="txtStin2" runat="server" />
<asp:Label ID="lblStin2" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch7" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList7" runat="server" Visible="false" /></td></tr>
<tr><td><asp:Label ID="Label3" runat="server" Text="Supervisor 3" />
<asp:TextBox ID="txtSup3" runat="server" />
<asp:Label ID="lblSup3" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch3" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList3" runat="server" Visible="false" /></td>
<td><asp:Label ID="Label10" runat="server" Text="Stand-In 3" />
<asp:TextBox ID="txtStin3" runat="server" />
<asp:Label ID="lblStin3" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch8" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList8" runat="server" Visible="false" /></td></tr>
<tr id="trSup4" runat="server" visible="false"><td><asp:Label ID="Label4" runat="server" Text="Supervisor 4" />
<asp:TextBox ID="txtSup4" runat="server" />
<asp:Label ID="lblSup4" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch4" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList4" runat="server" Visible="false" /></td>
<td><table><tr id="trStin4" runat="server"><td><asp:Label ID="Label11" runat="server" Text="Stand-In 4" />
<asp:TextBox ID="txtStin4" runat="server" />
<asp:Label ID="lblStin4" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch9" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList9" runat="server" Visible="false" /></td></tr></table></td></tr>
<tr id="trSup5" runat="server" visible="false"><td><asp:Label ID="Label5" runat="server" Text="Supervisor 5" />
<asp:TextBox ID="txtSup5" runat="server" />
<asp:Label ID="lblSup5" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch5" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList5" runat="server" Visible="false" /></td>
<td><table><tr id="trStin5" runat="server"><td><asp:Label ID="Label12" runat="server" Text="Stand-In 5" />
<asp:TextBox ID="txtStin5" runat="server" />
<asp:Label ID="lblStin5" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch10" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<uc:EmployeeList ID="EmployeeList10" runat="server" Visible="false" /></td></tr></table></td></tr>
<tr><td colspan="2"><asp:Button ID="btnSaveApprovalFlow" runat="server" Text="Save Approval Flow" OnClick="btnSaveApprovalFlow_Click" /></td></tr></table>
<table id="tblCcList" runat="server"><tr><td><asp:Label ID="lblTitle2" runat="server" Text="CC List" /></td></tr>
<tr id="trCompany" runat="server" visible="false"><td><asp:Label ID="lblDatabase" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr>
<tr><td><asp:Label ID="lblCC" runat="server" Text="CC" />
<asp:DropDownList ID="ddlCC" runat="server" OnSelectedIndexChanged="ddlCC_SelectedIndexChanged1" AutoPostBack="true" />
<asp:TextBox ID="txtCC" runat="server" /></td></tr>
<tr><td><lx:UltraWebGrid ID="wgCcList" runat="server" DataSource='<%# dataSet11.empccgrp %>' OnInitializeRow="UltraWebGrid1_InitializeRow"><Columns>
<igtbl:UltraGridColumn Key="SELECT" HeaderText="Select" Type="CheckBox" />
<igtbl:UltraGridColumn Key="LEAVE_CODE" HeaderText="Leave Code" />
<igtbl:UltraGridColumn Key="LINKNO" HeaderText="CC" Hidden="true" />
<igtbl:UltraGridColumn Key="EMP_NAME" HeaderText="CC List" />
<igtbl:UltraGridColumn Key="LINKCOM" HeaderText="Company" />
<igtbl:UltraGridColumn Key="CHK_APPLY" HeaderText="Apply" Type="CheckBox" />
<igtbl:UltraGridColumn Key="CHK_APPROVE" HeaderText="Approve" Type="CheckBox" />
<igtbl:UltraGridColumn Key="APPLY" Hidden="true" />
<igtbl:UltraGridColumn Key="APPROVE" Hidden="true" />
</Columns></lx:UltraWebGrid></td></tr>
<tr><td><asp:Button ID="btnAddCcList" runat="server" Text="Add CC" OnClick="btnAddCc_Click" />
<asp:Button ID="btnDeleteCc" runat="server" Text="Delete CC" OnClick="btnDeleteCc_Click" />
<asp:Button ID="btnSaveCcList" runat="server" Text="Save CC List" OnClick="btnSaveCcList_Click" /></td></tr></table>
<table id="tblEntryList" runat="server"><tr><td><asp:Label ID="lblTitle3" runat="server" Text="Entry List" /></td></tr>
<tr><td><asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEntry" runat="server" /></td></tr>
<tr><td><lx:UltraWebGrid ID="wgEntryList" runat="server" DataSource='<%# dataSet11.employee2 %>' OnInitializeRow="wgEntryList_InitializeRow"><Columns>
<igtbl:UltraGridColumn Key="SELECT" HeaderText="Select" Type="CheckBox" />
<igtbl:UltraGridColumn Key="EMP_NO" HeaderText="Emp No" />
<igtbl:UltraGridColumn Key="EMP_NAME" HeaderText="Name" />
</Columns></lx:UltraWebGrid></td></tr>
<tr><td><asp:Button ID="btnAddEntry" runat="server" Text="Add Entry" OnClick="btnAddEntry_Click" />
<asp:Button ID="btnDeleteEntry" runat="server" Text="Delete Entry" OnClick="btnDeleteEntry_Click" /></td></tr></table>
</form>
</body>
</html>
