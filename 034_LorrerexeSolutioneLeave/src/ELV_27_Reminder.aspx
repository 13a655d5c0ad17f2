<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveReminder" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblDept" runat="server" />
<asp:DropDownList ID="ddlDept" runat="server" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblMethod" runat="server" />
<asp:DropDownList ID="ddlMethod" runat="server" OnSelectedIndexChanged="ddlMethod_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblPeriod" runat="server" />
<asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlMonth" runat="server" OnSelectedIndexChanged="ddlMonth_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataGrid ID="DataGrid1" runat="server" />
<asp:Label ID="lblCC" runat="server" />
<asp:TextBox ID="txtCC" runat="server" />
<asp:Button ID="btnSendMail" runat="server" Text="Send Mail" OnClick="btnSendMail_Click" />
<asp:Label ID="lblAction" runat="server" />
</form>
</body>
</html>
