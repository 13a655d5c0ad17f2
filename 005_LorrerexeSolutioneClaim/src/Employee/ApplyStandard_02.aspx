<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ApplyStandard" %>
<%@ Register TagPrefix="uc" TagName="ucClaimHeaderBar" Src="../UserControl/ucClaimHeaderBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucEntryNavigation" Src="../ucEntryNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<uc:ucEntryNavigation ID="ucEntryNavigation1" runat="server" EnableViewState="false" />
<uc:ucClaimHeaderBar ID="ClaimHeaderBar" runat="server" />
Claim: <asp:DropDownList ID="ddlClaims" runat="server" DataValueField="Claim_Code" DataTextField="Template_Description" OnSelectedIndexChanged="ddlClaims_SelectedIndexChanged" AutoPostBack="true" />
</form>
</body>
</html>
