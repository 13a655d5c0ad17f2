<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.YTDEntitlement" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<table id="tbControl" runat="server"><tr><td id="tdClaimCode" runat="server">Claim Code <asp:DropDownList ID="ddlClaimCode" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlClaimCode_OnSelectedIndexChanged" AutoPostBack="true" /></td>
<td id="tdEmp" runat="server">Employee <asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:GridView ID="gvEntitlement" runat="server" OnRowDataBound="gvEntitlement_RowDataBound" />
<table id="tbSub" runat="server"><tr><td><asp:GridView ID="gvSubEntitlement" runat="server" OnRowDataBound="gvSubEntitlement_RowDataBound" /></td></tr></table>
</form>
</body>
</html>
