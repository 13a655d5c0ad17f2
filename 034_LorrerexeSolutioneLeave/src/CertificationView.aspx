<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.CertificationView" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<table><tr><td id="td0" runat="server"></td></tr></table>
<table><tr id="trFilter" runat="server"><td></td></tr></table>
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" />
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' OnItemDataBound="DataGrid1_ItemDataBound" />
<table><tr id="trBtnApprover" runat="server" visible="false"><td></td></tr></table>
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnReason" runat="server" Text="Reason" OnClick="btnReason_Click" />
<asp:Button ID="btnClose" runat="server" Text="Close" />
<div id="divResult" runat="server"></div>
<asp:Button ID="btnClose2" runat="server" Text="Close2" />
</form>
</body>
</html>
