<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeavePolicySetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<input type="button" id="btnSave" runat="server" value="Save" visible="false" />
<asp:Button ID="btnSave2" runat="server" Text="Save" OnClick="btnSave2_Click" />
<asp:Label ID="lblDept" runat="server" Text="Department" />
<asp:DropDownList ID="ddlDept" runat="server" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
<textarea id="policy" runat="server"></textarea>
<input type="hidden" id="company" runat="server" />
</form>
</body>
</html>
