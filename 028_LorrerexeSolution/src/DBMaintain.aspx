<%@ Page Language="C#" Inherits="Lorrerex.eSolution.DBMaintain" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScritpManager1" runat="server" />
<asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" />
Password <asp:TextBox ID="txtPwd" runat="server" />
<div id="divInput" runat="server">
<asp:Label ID="lblCompany" runat="server" />
<asp:CheckBoxList ID="chkblCompany" runat="server" />
<asp:Label ID="lblEApplication" runat="server" />
<asp:CheckBoxList ID="chkblApplication" runat="server" />
<asp:Button ID="btnLoadScript" runat="server" Text="Load Script" OnClick="btnLoadScript_Click" />
<asp:Button ID="btnRunScript" runat="server" Text="Run Script" OnClick="btnRunScript_Click" />
<asp:Button ID="btnForcePostBack" runat="server" Text="Refresh" /></div>
<asp:Label ID="lblErrorMessage" runat="server" />
<div id="divDisplay" runat="server"></div>
<asp:UpdatePanel ID="upDbScriptInfo" runat="server" />
<div id="dvProgressBar" runat="server"></div>
<div id="dvProgress" runat="server"></div>
<asp:HiddenField ID="hidRowIndex" runat="server" />
<asp:HiddenField ID="hidTblName" runat="server" />
<asp:HiddenField ID="hidAppName" runat="server" />
<asp:HiddenField ID="hidCompanyIndex" runat="server" />
<asp:HiddenField ID="hidProgressIndex" runat="server" />
<asp:HiddenField ID="hidCompanyNextIndex" runat="server" />
<asp:Label ID="lblDbScriptRunOn" runat="server" />
<asp:Label ID="valSelectedCompany" runat="server" />
<asp:DataList ID="dlDbScriptInfo" runat="server" OnItemDataBound="dlDbScriptInfo_ItemDataBound" OnItemCommand="dlDbScriptInfo_ItemCommand" />
<ajax:ModalPopupExtender ID="mpeUpdateScript" runat="server" />
<asp:Panel ID="pnlUpdateScript" runat="server" />
<asp:UpdatePanel ID="udpPopup" runat="server" />
<asp:Label ID="lblUpdateScriptTitle" runat="server" />
<asp:Label ID="ltlPopupScript" runat="server" />
<asp:Button ID="btnHidden" runat="server" Text="Hidden" OnClick="btnHidden_Click" Style="display:none" />
</form>
</body>
</html>
