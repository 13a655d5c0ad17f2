<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.HomeMileageSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server">
<asp:GridView ID="gvEmailMapping" runat="server" AutoGenerateColumns="false" DataKeyNames="emp_no" OnRowEditing="gvEmailMapping_RowEditing" OnRowDataBound="gvEmailMapping_RowDataBound" OnRowCancelingEdit="gvEmailMapping_RowCancelingEdit" OnRowUpdating="gvEmailMapping_RowUpdating"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:TemplateField HeaderText="Employee"><ItemTemplate><%# Eval("emp_name") %> [<%# Eval("emp_no") %>]</ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Mileage"><ItemTemplate><asp:Label ID="lblMileage" runat="server" Text='<%# Eval("mileage") %>' /></ItemTemplate><EditItemTemplate> <asp:TextBox ID="txtMileage" runat="server" Text='<%# Eval("mileage") %>' /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<%-- Every employee has a mileage row (the list adds the missing ones); Add Row, copied from the e-mail mapping page, would add an e-mail mapping, so it is not shown. --%>
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" Visible="false" />
</div>
</form>
</body>
</html>
