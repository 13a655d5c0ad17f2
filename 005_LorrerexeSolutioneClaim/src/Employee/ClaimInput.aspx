<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ClaimInput" %>
<%@ Import Namespace="Lorrerex.eSolution.eClaim.Core" %>
<%@ Register TagPrefix="ec" Namespace="Lorrerex.eSolution.eClaim.Core" Assembly="Lorrerex.eSolution.eClaim.Core" %>
<%@ Register TagPrefix="uc" TagName="ucEntryNavigation" Src="../ucEntryNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucEntitlementRow" Src="../ucEntitlementRow.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucClaimGuide" Src="../ucClaimGuide.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
<input type="hidden" id="hdnSubCode" runat="server" />
<input type="hidden" id="hidValue" runat="server" />
<input type="hidden" id="hdnSubCatCode" runat="server" />
<input type="hidden" id="hdnParentChildCode" runat="server" />
<input type="hidden" id="hdnDropDownCode" runat="server" />
<input type="hidden" id="hidFancyBoxUrl" value="<%: eClaimContext.Current[eClaimResources.PromptBeforeSubmitUrl] %>" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<uc:ucEntryNavigation ID="ucEntryNavigation1" runat="server" EnableViewState="false" />
<asp:Panel ID="pnlHeaderUserControl" runat="server" />
<div id="divEntitlement" runat="server"><uc:ucEntitlementRow ID="ucEntitlementRow" runat="server" /></div>
Trans No: <asp:Label ID="lblTransNo" runat="server" /> Claim: <asp:Label ID="lblClaimCode" runat="server" />
<span id="spanEntryEmployee" runat="server" style="display:none"><asp:Label ID="lblEntryEmployee" runat="server" Visible="false" /></span>
<table id="tblGrid" runat="server"><tr><td>
<ec:TSDataGrid ID="TSDataGrid1" runat="server" ShowFooter="true" />
</td></tr></table>
<lx:TSButton ID="btnNew" runat="server" Text="New" OnClick="btnNew_Click" />
<lx:TSButton ID="btnSubmit" runat="server" Text="Next" OnClick="btnSubmit_Click" />
<asp:Panel ID="pnlFooterUserControl" runat="server" />
<uc:ucClaimGuide ID="ucClaimGuide1" runat="server" />
<asp:Panel ID="pnlUserControl" runat="server" />
<div id="divReason" style="display:none">Reason for amendment <asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></div>
</form>
</body>
</html>
