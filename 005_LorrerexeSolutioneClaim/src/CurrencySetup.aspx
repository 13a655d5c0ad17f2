<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.CurrencySetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="hidTableName" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Currency Setup" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlCurrencyCode" runat="server" OnSelectedIndexChanged="ddlCurrencyCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" />
<asp:Button ID="btnEdit" runat="server" OnClick="btnEdit_Click" />
<asp:Button ID="btnDelete" runat="server" OnClick="btnDelete_Click" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvCurrency" runat="server" OnRowEditing="gvCurrency_RowEditing" OnRowDataBound="gvCurrency_RowDataBound" OnRowCancelingEdit="gvCurrency_RowCancelingEdit" OnRowUpdating="gvCurrency_RowUpdating" OnRowDeleting="gvCurrency_RowDeleting" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<div id="divSetup" runat="server"></div>
<asp:TextBox ID="txtCurrencyCode" runat="server" />
<asp:TextBox ID="txtDescription" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
</form>
</body>
</html>
