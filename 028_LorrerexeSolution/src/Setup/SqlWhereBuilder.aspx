<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.SqlWhereBuilder" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:TextBox ID="txtQueryCode" runat="server" />
<asp:Literal ID="litFieldList" runat="server" />
<input type="hidden" id="hidQueryCode" runat="server" />
<input type="hidden" id="hidResult" runat="server" />
<input type="hidden" id="hidArrValue" runat="server" />
<input type="hidden" id="hidAction" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Literal ID="litFieldType" runat="server" />
</form>
</body>
</html>
