<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveLogSetting" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trCutOffDay" runat="server"><td></td></tr></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' />
<asp:Label ID="Label1" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDel" runat="server" Text="Del" OnClick="btnDel_Click" />
</form>
</body>
</html>
