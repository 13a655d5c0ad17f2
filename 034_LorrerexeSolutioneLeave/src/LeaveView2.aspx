<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveView2" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trEmpInfo" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlEmpInfo" runat="server" />
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlIndirect" runat="server" Visible="false" OnSelectedIndexChanged="ddlIndirect_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblLeave" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblStatus" runat="server" />
<asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trLeaveInfo" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlLeaveInfo" runat="server" />
<table><tr id="trMsg" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblMsg" runat="server" />
<table><tr id="trApproval" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlApproval" runat="server" />
<asp:Label ID="lblStatusAppr" runat="server" />
<asp:DropDownList ID="ddlStatusAppr" runat="server" OnSelectedIndexChanged="ddlStatusAppr_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblDept" runat="server" />
<asp:DropDownList ID="ddlDept" runat="server" Visible="false" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
<lx:UltraWebGrid ID="UltraWebGrid1" runat="server" />
<table><tr id="trReason" runat="server"><td></td></tr></table>
<asp:Label ID="lblReason" runat="server" />
<asp:TextBox ID="txtReason" runat="server" />
<table><tr id="trAccessEmp" runat="server"><td></td></tr></table>
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnEditMain" runat="server" Text="Edit Main" OnClick="btnEditMain_Click" />
<asp:Button ID="btnEditDetails" runat="server" Text="Edit Details" OnClick="btnEditDetails_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<table><tr id="trAccessSup" runat="server"><td></td></tr></table>
<asp:Button ID="btnAuthorise" runat="server" Text="Authorise" OnClick="btnAuthorise_Click" />
<asp:Button ID="btnUnAuthorise" runat="server" Text="Un Authorise" OnClick="btnUnAuthorise_Click" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<asp:Button ID="btnEditMainbySup" runat="server" Text="Edit Mainby Sup" />
<asp:Button ID="btnEditDetailsBySup" runat="server" Text="Edit Details By Sup" />
<table><tr id="trLegend" runat="server" visible="false"><td></td></tr></table>
<asp:HiddenField ID="lblChkLvEmpNo" runat="server" />
<asp:HiddenField ID="lblChkLvLeaveCode" runat="server" />
<asp:HiddenField ID="lblChkLvStartDate" runat="server" />
<asp:HiddenField ID="lblChkLvEndDate" runat="server" />
<asp:Label ID="Label2" runat="server" />
<asp:ImageButton ID="imgClose" runat="server" />
<asp:Panel ID="pnlLeaveInfoChkLv" runat="server" />
<asp:Label ID="lblCheckLeave" runat="server" />
<asp:DataGrid ID="DataGrid1" runat="server" />
</form>
</body>
</html>
