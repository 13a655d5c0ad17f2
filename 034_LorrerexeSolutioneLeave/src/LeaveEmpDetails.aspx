<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveEmpDetails" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblEmpNo" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="btnPreview_Click" />
<flx:FlexCelAspViewer ID="rptViewer" runat="server" Visible="false" />
</form>
</body>
</html>
