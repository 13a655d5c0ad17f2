<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.PER_DIEM" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server">
Country <asp:DropDownList ID="ddlCountryCode" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlCountryCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="gvPerDiem" runat="server" AutoGenerateColumns="false" DataKeyNames="Id" OnRowCancelingEdit="gvPerDiem_RowCancelingEdit" OnRowCommand="gvPerDiem_RowCommand" OnRowDataBound="gvPerDiem_RowDataBound" OnRowDeleting="gvPerDiem_RowDeleting" OnRowEditing="gvPerDiem_RowEditing" OnRowUpdating="gvPerDiem_RowUpdating"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebDateChooser ID="wdcStartDate" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblTo" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebDateChooser ID="wdcEndDate" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Day"><ItemTemplate><asp:Label ID="lblDay" runat="server" /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlDay" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Depart From"><ItemTemplate><asp:Label ID="lblDepartTimeFrom" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebMaskEdit ID="wmeDepartTimeFrom" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Depart To"><ItemTemplate><asp:Label ID="lblDepartTimeTo" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebMaskEdit ID="wmeDepartTimeTo" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Return From"><ItemTemplate><asp:Label ID="lblReturnTimeFrom" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebMaskEdit ID="wmeReturnTimeFrom" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Return To"><ItemTemplate><asp:Label ID="lblReturnTimeTo" runat="server" /></ItemTemplate><EditItemTemplate> <lx:WebMaskEdit ID="wmeReturnTimeTo" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Per Diem"><ItemTemplate><%# Eval("dAmount", "{0:#,0.00}") %></ItemTemplate><EditItemTemplate> <lx:WebCurrencyEdit ID="wceAmount" runat="server" Value='<%# Eval("dAmount") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<lx:TSButton ID="btnAdd" runat="server" OnClick="btnAdd_Click" Text="Add" />
</div>
</form>
</body>
</html>
