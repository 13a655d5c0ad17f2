<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.RGS_OFFSET" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:HiddenField ID="vSelectedControlId" runat="server" />
<div id="accordion" runat="server"></div>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="lblExcess" runat="server" />
<asp:Label ID="lblOutstandingAmt" runat="server" />
<asp:Label ID="lblType" runat="server" />
<table><tr id="trLDS" runat="server"><td></td></tr></table>
<asp:Label ID="lblLdsBalance" runat="server" />
<table><tr id="trFLEXI" runat="server"><td></td></tr></table>
<asp:Label ID="lblFlexiBalance" runat="server" />
<table><tr id="trFLEXI_SPECIAL" runat="server"><td></td></tr></table>
<asp:Label ID="lblFlexiSpecialBalance" runat="server" />
<table><tr id="trChooseOption" runat="server"><td></td></tr></table>
<asp:RadioButtonList ID="rblOffset" runat="server" />
<table><tr id="trOffsetNone" runat="server"><td></td></tr></table>
<asp:Button ID="btnProceed" runat="server" Text="Proceed" OnClick="btnProceed_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
