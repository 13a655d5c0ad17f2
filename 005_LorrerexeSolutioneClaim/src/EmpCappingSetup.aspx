<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmpCappingSetup.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.EmpCappingSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:Button ID="btnUpdate" runat="server" Text="Update" OnClick="btnUpdate_Click" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvCapping" runat="server" OnRowDataBound="gvCapping_RowDataBound" OnRowEditing="gvCapping_RowEditing" OnRowUpdating="gvCapping_RowUpdating" OnRowCancelingEdit="gvCapping_RowCancelingEdit" AutoGenerateColumns="false" DataKeyNames="ID"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Limit"><ItemTemplate><asp:Label ID="lblLimit" runat="server" /></ItemTemplate><EditItemTemplate><lx:WebNumericEdit ID="wneLimit" runat="server" Text='<%# Eval("AMOUNT") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
</form>
</body>
</html>
