<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveViewSwapCal" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' />
<table><tr id="trBtnApprover" runat="server" visible="false"><td></td></tr></table>
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
</form>
</body>
</html>
