<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.EmpProfileEdit" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:Label ID="lblTitle" runat="server" />
<asp:TextBox ID="txtEmpNo" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtEmpNo" />
<asp:TextBox ID="txtEmpName" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtEmpName" />
<asp:TextBox ID="txtEmpAlias" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtEmpAlias" />
<asp:DropDownList ID="ddlCompanyCode" runat="server" />
<asp:DropDownList ID="ddlOccuCode" runat="server" />
<asp:DropDownList ID="ddlDepartmentCode" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlDepartmentCode" />
<table><tr id="trDOB" runat="server"><td></td></tr></table>
<lx:WebDateChooser ID="wdcDOB" runat="server" />
<table><tr id="trHiredDate" runat="server"><td></td></tr></table>
<lx:WebDateChooser ID="wdcHiredDate" runat="server" />
<table><tr id="trTerminationDate" runat="server"><td></td></tr></table>
<lx:WebDateChooser ID="wdcTermination" runat="server" />
<asp:TextBox ID="txtEmail" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtEmail" />
<asp:Label ID="lblPassword" runat="server" />
<asp:TextBox ID="txtNRIC" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="txtNRIC" />
<table><tr id="trEntryOfTimesheet" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlBatchNo" runat="server" />
<table><tr id="trEmailSignature" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtEmailSignature" runat="server" />
<asp:Label ID="lblMessage" runat="server" />
<input type="hidden" id="hidId" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
