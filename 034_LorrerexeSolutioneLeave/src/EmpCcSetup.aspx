<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.EmpCcSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<lx:UltraWebGrid ID="UltraWebGrid1" runat="server" DataSource='<%# dataSet11.empccgrp %>' OnInitializeRow="UltraWebGrid1_InitializeRow"><Columns>
<igtbl:UltraGridColumn Key="LEAVE_CODE" />
<igtbl:UltraGridColumn Key="TERMINATION" />
<igtbl:TemplatedColumn Key="colSelect"><CellTemplate><asp:CheckBox ID="chkSelect" runat="server" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="LINKNO" />
<igtbl:UltraGridColumn Key="EMP_NAME" />
<igtbl:UltraGridColumn Key="LINKCOM" />
<igtbl:UltraGridColumn Key="APPLY" />
<igtbl:TemplatedColumn Key="CHK_APPLY"><CellTemplate><asp:CheckBox ID="chkApply" runat="server" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="APPROVE" />
<igtbl:TemplatedColumn Key="CHK_APPROVE"><CellTemplate><asp:CheckBox ID="chkApprove" runat="server" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="TERMINATION_DATE" />
</Columns></lx:UltraWebGrid>
<table><tr id="trCompany" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblDatabase" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEmployee" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblCC" runat="server" />
<asp:DropDownList ID="ddlCC" runat="server" OnSelectedIndexChanged="ddlCC_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtCC" runat="server" />
<asp:Label ID="lblShowResignStaff" runat="server" />
<asp:RadioButtonList ID="rblShowResign" runat="server" OnSelectedIndexChanged="rblShowResign_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>N</asp:ListItem></asp:RadioButtonList>
<table><tr id="trLeaveCode" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
<asp:Button ID="btnPreview" runat="server" Text="Preview" Visible="false" OnClick="btnPreview_Click" />
<asp:DataGrid ID="grdCcSetup" runat="server" Visible="false" />
</form>
</body>
</html>
