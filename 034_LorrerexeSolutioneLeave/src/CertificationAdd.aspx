<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.CertificationAdd" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trValidity" runat="server"><td><asp:Label ID="lblStartDate" runat="server" Text="Valid From / To" />
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" /></td></tr></table>
<table><tr id="trAttachment" runat="server"><td></td></tr></table>
<asp:Label ID="lblAttachment" runat="server" Text="Attachment" />
<asp:FileUpload ID="fuFile" runat="server" />
<table><tr id="trAttachInfo" runat="server"><td><asp:Label ID="lblInfo" runat="server" /></td></tr></table>
<table><tr id="trRemarks" runat="server"><td></td></tr></table>
<asp:Label ID="lblRemarks" runat="server" Text="Remarks" />
<input type="text" id="txtRemarks" runat="server" />
<table><tr id="trApprovalFlow" runat="server"><td></td></tr></table>
<asp:Label ID="lblApprovalFlow" runat="server" Text="Approval Flow" />
<asp:Literal ID="litApprovalFlow" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
