<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveGroupApprovalSetup" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:EmployeeList ID="EmployeeList1" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList2" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList3" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList4" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList5" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList6" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList7" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList8" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList9" runat="server" Visible="false" />
<uc:EmployeeList ID="EmployeeList10" runat="server" Visible="false" />
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Button ID="btnHiddenEmpSearch" runat="server" Text="Hidden Emp Search" />
<asp:HiddenField ID="hidEmpCurrentPopup" runat="server" />
<asp:Panel ID="pnlEmpSearch" runat="server" />
<asp:Label ID="lblSerachTitle1" runat="server" />
<div id="ifrmEmpSearchSub" runat="server"></div>
<table id="tblBody" runat="server"></table>
<asp:Label ID="lblGroup" runat="server" />
<asp:DropDownList ID="ddlGroup" runat="server" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trGroup2" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblGroup2" runat="server" />
<asp:DropDownList ID="ddlGroup2" runat="server" OnSelectedIndexChanged="ddlGroup2_SelectedIndexChanged" AutoPostBack="true" />
<table id="tblApprovalFlow" runat="server"></table>
<asp:Label ID="lblTitle1" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:TextBox ID="txtSup1" runat="server" />
<asp:Label ID="lblSup1" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Label ID="Label2" runat="server" />
<asp:TextBox ID="txtSup2" runat="server" />
<asp:Label ID="lblSup2" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch2" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Label ID="Label3" runat="server" />
<asp:TextBox ID="txtSup3" runat="server" />
<asp:Label ID="lblSup3" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch3" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<table><tr id="trSup4" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="Label4" runat="server" />
<asp:TextBox ID="txtSup4" runat="server" />
<asp:Label ID="lblSup4" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch4" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<table><tr id="trSup5" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="Label5" runat="server" />
<asp:TextBox ID="txtSup5" runat="server" />
<asp:Label ID="lblSup5" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch5" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Label ID="Label8" runat="server" />
<asp:TextBox ID="txtStin1" runat="server" />
<asp:Label ID="lblStin1" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch6" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Label ID="Label9" runat="server" />
<asp:TextBox ID="txtStin2" runat="server" />
<asp:Label ID="lblStin2" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch7" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Label ID="Label10" runat="server" />
<asp:TextBox ID="txtStin3" runat="server" />
<asp:Label ID="lblStin3" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch8" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<table><tr id="trStin4" runat="server"><td></td></tr></table>
<asp:Label ID="Label11" runat="server" />
<asp:TextBox ID="txtStin4" runat="server" />
<asp:Label ID="lblStin4" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch9" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<table><tr id="trStin5" runat="server"><td></td></tr></table>
<asp:Label ID="Label12" runat="server" />
<asp:TextBox ID="txtStin5" runat="server" />
<asp:Label ID="lblStin5" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch10" runat="server" Visible="false" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnSaveApprovalFlow" runat="server" Text="Save Approval Flow" OnClick="btnSaveApprovalFlow_Click" />
<table id="tblCcList" runat="server"></table>
<asp:Label ID="lblTitle2" runat="server" />
<table><tr id="trCompany" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblDatabase" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblCC" runat="server" />
<asp:DropDownList ID="ddlCC" runat="server" />
<asp:TextBox ID="txtCC" runat="server" />
<lx:UltraWebGrid ID="wgCcList" runat="server" DataSource='<%# dataSet11.empccgrp %>'><Columns>
<igtbl:UltraGridColumn Key="LEAVE_CODE" />
<igtbl:UltraGridColumn Key="LINKNO" />
</Columns></lx:UltraWebGrid>
<asp:Button ID="btnAddCcList" runat="server" Text="Add Cc List" />
<asp:Button ID="btnDeleteCc" runat="server" Text="Delete Cc" OnClick="btnDeleteCc_Click" />
<asp:Button ID="btnSaveCcList" runat="server" Text="Save Cc List" OnClick="btnSaveCcList_Click" />
<table id="tblEntryList" runat="server"></table>
<asp:Label ID="lblTitle3" runat="server" />
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEntry" runat="server" />
<lx:UltraWebGrid ID="wgEntryList" runat="server" DataSource='<%# dataSet11.employee2 %>' OnInitializeRow="wgEntryList_InitializeRow"><Columns>
<igtbl:UltraGridColumn Key="EMP_NO" />
</Columns></lx:UltraWebGrid>
<asp:Button ID="btnAddEntry" runat="server" Text="Add Entry" OnClick="btnAddEntry_Click" />
<asp:Button ID="btnDeleteEntry" runat="server" Text="Delete Entry" OnClick="btnDeleteEntry_Click" />
</form>
</body>
</html>
