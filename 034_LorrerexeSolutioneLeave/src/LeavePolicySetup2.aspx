<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeavePolicySetup2" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="company" runat="server" />
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="tblCompany" runat="server"></table>
<asp:Label ID="lblDept" runat="server" Text="Department" />
<asp:DropDownList ID="ddlDept" runat="server" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
Policy <textarea id="policy" runat="server"></textarea>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
