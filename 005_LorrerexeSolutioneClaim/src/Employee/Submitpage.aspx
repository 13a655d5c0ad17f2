<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.SubmitPage" %>
<%@ Register TagPrefix="uc" TagName="ucEntryNavigation" Src="../ucEntryNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Employee" PageName="Submit Claim" />
<uc:ucEntryNavigation ID="ucEntryNavigation1" runat="server" EnableViewState="false" />
<asp:Panel ID="pnlHeaderUserControl" runat="server" />
<asp:Label ID="lblTransNo" runat="server" />
<div id="spanCC" runat="server"></div>
<asp:Label ID="lblClaimCode" runat="server" />
<asp:Panel ID="pnlClaim" runat="server" />
<asp:PlaceHolder ID="controlsPlaceHolder" runat="server" />
<asp:Label ID="lblTotal" runat="server" />
<asp:Panel ID="pnlFooterUserControl" runat="server" />
<lx:TSButton ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
<lx:TSButton ID="btnSubmit" runat="server" Text="Submit" />
<div id="divConfirm" style="display:none">Submit this claim? <asp:Button ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
<input type="button" id="btnClose" value="Close" onclick="document.getElementById('divConfirm').style.display = 'none';" /></div>
<asp:HiddenField ID="hidValue" runat="server" />
</form>
</body>
</html>
