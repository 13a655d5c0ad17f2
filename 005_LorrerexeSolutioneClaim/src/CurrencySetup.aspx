<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.CurrencySetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="hidTableName" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Currency Setup" />
<div id="divTop" runat="server">
Currency <asp:DropDownList ID="ddlCurrencyCode" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlCurrencyCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" Text="Add" />
<asp:Button ID="btnEdit" runat="server" OnClick="btnEdit_Click" Text="Edit" />
<asp:Button ID="btnDelete" runat="server" OnClick="btnDelete_Click" Text="Delete" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvCurrency" runat="server" AutoGenerateColumns="false" DataKeyNames="Id" OnRowEditing="gvCurrency_RowEditing" OnRowDataBound="gvCurrency_RowDataBound" OnRowCancelingEdit="gvCurrency_RowCancelingEdit" OnRowUpdating="gvCurrency_RowUpdating" OnRowDeleting="gvCurrency_RowDeleting"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbUpdate" runat="server" CommandName="Update" Text="Update" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate><EditItemTemplate><asp:LinkButton ID="lbCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebDateChooser ID="wdcStartDate" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblTo" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebDateChooser ID="wdcEndDate" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Exchange Rate"><ItemTemplate><asp:Label ID="lblExgRate" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebCurrencyEdit ID="txtExgRate" runat="server" Value='<%# Eval("dExgRate") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Text="Add Row" />
</div>
<div id="divSetup" runat="server" visible="false">
Currency Code <asp:TextBox ID="txtCurrencyCode" runat="server" />
Description <asp:TextBox ID="txtDescription" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btn_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" Text="Back" />
</div>
</form>
</body>
</html>
