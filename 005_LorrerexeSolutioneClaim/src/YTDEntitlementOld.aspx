<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.YTDEntitlementOld" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataGrid ID="dgEntitlement" runat="server" OnItemDataBound="dgEntitlement_ItemDataBound" />
</form>
</body>
</html>
