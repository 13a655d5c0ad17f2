<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.CertificationAdd" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trValidity" runat="server"><td></td></tr></table>
<asp:Label ID="lblStartDate" runat="server" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<table><tr id="trAttachment" runat="server"><td></td></tr></table>
<asp:Label ID="lblAttachment" runat="server" />
<asp:FileUpload ID="fuFile" runat="server" />
<table><tr id="trAttachInfo" runat="server"><td></td></tr></table>
<asp:Label ID="lblInfo" runat="server" />
<table><tr id="trRemarks" runat="server"><td></td></tr></table>
<asp:Label ID="lblRemarks" runat="server" />
<input type="text" id="txtRemarks" runat="server" />
<table><tr id="trApprovalFlow" runat="server"><td></td></tr></table>
<asp:Label ID="lblApprovalFlow" runat="server" />
<asp:Literal ID="litApprovalFlow" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
