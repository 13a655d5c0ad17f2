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
<table><tr id="trDateRange" runat="server"><td>Date Range <lx:WebDateChooser ID="wdcStartDate" runat="server" />
to <lx:WebDateChooser ID="wdcEndDate" runat="server" /></td></tr></table>
<table><tr id="trCompany" runat="server"><td>Company <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="NAME" DataValueField="ID" /></td></tr></table>
<table><tr id="trEmployee" runat="server"><td>Employee <asp:DropDownList ID="ddlEmployee" runat="server" DataTextField="NAME" DataValueField="ID" /></td></tr></table>
<table><tr id="trPaymentType" runat="server"><td>Payment Type <asp:DropDownList ID="ddlPaymentType" runat="server" OnSelectedIndexChanged="ddlPaymentType_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trCurrencyCode" runat="server"><td>Currency <asp:DropDownList ID="ddlCurrencyCode" runat="server" /></td></tr></table>
<table><tr id="trTransDate" runat="server"><td><asp:Label ID="lblTransDate" runat="server" />
<lx:WebDateChooser ID="wdcTransDate" runat="server" /></td></tr></table>
<table><tr id="trFileName" runat="server"><td>File Name <asp:TextBox ID="txtFileName" runat="server" /></td></tr></table>
<table><tr id="trReference" runat="server"><td>Reference <asp:TextBox ID="txtReference" runat="server" /></td></tr></table>
<table><tr id="trPaymentDesc" runat="server"><td>Payment Description <asp:TextBox ID="txtPaymentDesc" runat="server" /></td></tr></table>
<table><tr id="trSequenceNo" runat="server"><td>Sequence No <asp:TextBox ID="txtSequenceNo" runat="server" /></td></tr></table>
<table><tr id="trConvoyId" runat="server"><td>Convoy Id <asp:TextBox ID="txtConvoyId" runat="server" /></td></tr></table>
<table><tr id="trSortBy" runat="server"><td>Sort By <asp:DropDownList ID="ddlSortBy" runat="server" /></td></tr></table>
<table><tr id="trAlert" runat="server"><td>E-mail Alert <asp:CheckBox ID="chkAlert" runat="server" /></td></tr></table>
<table><tr id="trLockPeriod" runat="server"><td>Lock Period <asp:CheckBox ID="chkLockPeriod" runat="server" /></td></tr></table>
<lx:TSButton ID="btnGenerate" runat="server" Text="Generate" OnClick="btnGenerate_Click" />
<lx:TSButton ID="btnView" runat="server" Text="View" Visible="false" OnClick="btnView_Click" />
<ms:MultiSelectDropDownList ID="ucCompany" runat="server" />
<ms:MultiSelectDropDownList ID="ucEmployee" runat="server" />
</form>
</body>
</html>
