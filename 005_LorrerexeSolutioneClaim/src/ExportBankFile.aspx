<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ExportBankFile" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<%@ Register TagPrefix="ms" TagName="MultiSelectDropDownList" Src="~/Controls/MultiSelectDropDownList.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<input type="hidden" id="TokenValue" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<table><tr id="trDateRange" runat="server"><td></td></tr></table>
<lx:WebDateChooser ID="wdcStartDate" runat="server" />
<lx:WebDateChooser ID="wdcEndDate" runat="server" />
<table><tr id="trCompany" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlCompany" runat="server" DataTextField="NAME" DataValueField="ID" />
<table><tr id="trEmployee" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="NAME" DataValueField="ID" />
<table><tr id="trPaymentType" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlPaymentType" runat="server" OnSelectedIndexChanged="ddlPaymentType_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trCurrencyCode" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlCurrencyCode" runat="server" />
<table><tr id="trTransDate" runat="server"><td></td></tr></table>
<asp:Label ID="lblTransDate" runat="server" />
<lx:WebDateChooser ID="wdcTransDate" runat="server" />
<table><tr id="trFileName" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtFileName" runat="server" />
<table><tr id="trReference" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtReference" runat="server" />
<table><tr id="trPaymentDesc" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtPaymentDesc" runat="server" />
<table><tr id="trSequenceNo" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtSequenceNo" runat="server" />
<table><tr id="trConvoyId" runat="server"><td></td></tr></table>
<asp:TextBox ID="txtConvoyId" runat="server" />
<table><tr id="trSortBy" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlSortBy" runat="server" />
<table><tr id="trAlert" runat="server"><td></td></tr></table>
<asp:CheckBox ID="chkAlert" runat="server" />
<table><tr id="trLockPeriod" runat="server"><td></td></tr></table>
<asp:CheckBox ID="chkLockPeriod" runat="server" />
<lx:TSButton ID="btnGenerate" runat="server" OnClick="btnGenerate_Click" />
<lx:TSButton ID="btnView" runat="server" OnClick="btnView_Click" />
<ms:MultiSelectDropDownList ID="ucCompany" runat="server" />
<ms:MultiSelectDropDownList ID="ucEmployee" runat="server" />
</form>
</body>
</html>
