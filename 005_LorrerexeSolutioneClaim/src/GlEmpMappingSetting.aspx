<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GlEmpMappingSetting.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.GlEmpMappingSetting" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="GL Employee Mapping" EnableViewState="false" />
<asp:Button ID="btnCreateAll" runat="server" Text="Create All" OnClick="btnCreateAll_OnClick" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:GridView ID="gvEmpMapping" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowEditing="gvEmpMapping_RowEditing" OnRowDataBound="gvEmpMapping_RowDataBound" OnRowUpdating="gvEmpMapping_RowUpdating" OnRowCancelingEdit="gvEmpMapping_RowCancelingEdit" OnRowDeleting="gvEmpMapping_RowDeleting" AutoGenerateColumns="false" DataKeyNames="ID,EMP_NO"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:ButtonField CommandName="Delete" Text="Delete" />
<asp:TemplateField HeaderText="Employee"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlEmpNo" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Vendor Code"><ItemTemplate><%# Eval("VENDOR_CODE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtVendorCode" runat="server" Text='<%# Eval("VENDOR_CODE") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAddRow" runat="server" Text="Add Row" OnClick="btnAddRow_Click" />
</form>
</body>
</html>
