<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveSettings" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:LinkButton ID="lbProfileSetup" runat="server" Text="lb Profile Setup" OnClick="lbProfileSetup_Click" />
<asp:LinkButton ID="lbAdministration" runat="server" Text="lb Administration" OnClick="lbAdministration_Click" />
<asp:LinkButton ID="lbAllocation" runat="server" Text="lb Allocation" OnClick="lbAllocation_Click" />
<table id="tbl1" runat="server"></table>
<table id="Table2" runat="server"></table>
<asp:Label ID="lblCompany" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblLvSchm1" runat="server" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trLeaveCode" runat="server"><td></td></tr></table>
<asp:Label ID="lblLvCode" runat="server" />
<asp:DropDownList ID="ddlLvCode" runat="server" OnSelectedIndexChanged="ddlLvCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
<table><tr id="trProfileSetup" runat="server"><td></td></tr></table>
<table id="Table1" runat="server"></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' />
<asp:Button ID="btnSave1" runat="server" Text="Save1" OnClick="btnSave1_Click" />
<table><tr id="trCopyRemove" runat="server"><td></td></tr></table>
<asp:Literal ID="litCopyRemove" runat="server" />
<asp:Label ID="lblSettingsTxt" runat="server" />
<asp:RadioButton ID="selection1" runat="server" />
<asp:RadioButton ID="selection2" runat="server" />
<asp:DropDownList ID="ddlCompany1" runat="server" />
<asp:RadioButton ID="selection3" runat="server" />
<asp:DropDownList ID="ddlScheme1" runat="server" />
<asp:RadioButton ID="selection4" runat="server" />
<asp:DropDownList ID="ddlCompany2" runat="server" />
<asp:DropDownList ID="ddlScheme2" runat="server" />
<asp:CheckBox ID="chkSelection" runat="server" />
<asp:Button ID="btnCopy1" runat="server" Text="Copy1" OnClick="btnCopy1_Click" />
<asp:Button ID="btnDel1" runat="server" Text="Del1" OnClick="btnDel1_Click" />
<table><tr id="trAddDelete" runat="server"><td></td></tr></table>
<asp:Literal ID="litAddDelete" runat="server" />
<asp:Label ID="lblHeader" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:TextBox ID="txtLeaveCode" runat="server" />
<asp:Label ID="lblPublishAll" runat="server" />
<asp:CheckBox ID="chkPublish" runat="server" />
<asp:Button ID="btnSaveLvCode" runat="server" Text="Save Lv Code" OnClick="btnSaveLvCode_Click" />
<asp:Table ID="tblDelLvCode" runat="server" />
<asp:Label ID="lblHeader2" runat="server" />
<asp:Label ID="lblLeaveCode2" runat="server" />
<asp:DropDownList ID="cboLeaveCode" runat="server" />
<asp:Label ID="lblDelAll" runat="server" />
<asp:CheckBox ID="chkRemove" runat="server" />
<asp:Button ID="btnDelLvCode" runat="server" Text="Del Lv Code" />
<table><tr id="trAdministration" runat="server"><td></td></tr></table>
<table id="tableAdministration" runat="server"></table>
<asp:Label ID="lblPeriod" runat="server" />
<asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<asp:HiddenField ID="hidDate1" runat="server" />
<asp:Label ID="Label1" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<asp:HiddenField ID="hidDate2" runat="server" />
<asp:Label ID="lblTab1" runat="server" />
<table><tr id="Tr1" runat="server"><td></td></tr></table>
<div id="tab1" runat="server"></div>
<table><tr id="Tr2" runat="server"><td></td></tr></table>
<asp:Label ID="lblProrateEnt" runat="server" />
<asp:DropDownList ID="ddlProrateEnt" runat="server" OnSelectedIndexChanged="ddlProrateEnt_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>A</asp:ListItem><asp:ListItem>B</asp:ListItem><asp:ListItem>Z</asp:ListItem></asp:DropDownList>
<asp:HiddenField ID="hidProrateEnt" runat="server" />
<asp:Label ID="lblCurLv" runat="server" />
<asp:DropDownList ID="ddlCurLv" runat="server" />
<asp:HiddenField ID="hidCurLv" runat="server" />
<asp:Label ID="lblLvCutOffDay" runat="server" />
<asp:TextBox ID="txtLvCutOffDay" runat="server" />
<asp:DropDownList ID="ddlCutOff" runat="server" />
<asp:HiddenField ID="hidLvCutOffDay" runat="server" />
<asp:Label ID="lblEntBy" runat="server" />
<asp:DropDownList ID="ddlEntBy" runat="server" />
<asp:HiddenField ID="hidEntBy" runat="server" />
<asp:Label ID="lblSatFull1" runat="server" />
<asp:DropDownList ID="ddlSatFull" runat="server" />
<asp:HiddenField ID="hidSatFull" runat="server" />
<asp:Label ID="lblLvBFMethod" runat="server" />
<asp:DropDownList ID="ddlLvBFMethod" runat="server" />
<asp:HiddenField ID="hidLvBFMethod" runat="server" />
<asp:Label ID="lblProSickLv" runat="server" />
<asp:DropDownList ID="ddlProSickLv" runat="server" />
<asp:HiddenField ID="hidProSickLv" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
<table><tr id="trAllocation" runat="server"><td></td></tr></table>
<table id="tblAlloc" runat="server"></table>
<lx:CustomDataGrid ID="DataGrid2" runat="server" DataSource='<%# dataSet11.code %>' />
<asp:Button ID="btnSave2" runat="server" Text="Save2" OnClick="btnSave2_Click" />
<asp:Button ID="btnAdd2" runat="server" Text="Add2" OnClick="btnAdd2_Click" />
<asp:Button ID="btnDel2" runat="server" Text="Del2" OnClick="btnDel2_Click" />
<asp:Label ID="lblScheme" runat="server" />
</form>
</body>
</html>
