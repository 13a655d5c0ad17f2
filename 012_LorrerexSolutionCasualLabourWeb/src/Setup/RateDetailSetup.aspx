<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Setup.BaseRateDetailSetup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Rate Detail Setup</title><script type="text/javascript">function ConfirmPopup(m) { return confirm(m); }</script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<div>Rate <asp:Label ID="lblRateTitle" runat="server" /> <asp:Label ID="lblRateDescription" runat="server" /></div>
<asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" />
<asp:GridView ID="gvRateDetail" runat="server" AutoGenerateColumns="false" OnRowCommand="gvRateDetail_RowCommand" OnRowDataBound="gvRateDetail_RowDataBound"
  OnRowEditing="gvRateDetail_RowEditing" OnRowCancelingEdit="gvRateDetail_RowCancelingEdit" OnRowUpdating="gvRateDetail_RowUpdating" OnRowDeleting="gvRateDetail_RowDeleting">
<Columns>
<asp:TemplateField><ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="btnEdit" runat="server" CommandName="Edit" Text="Edit" /></ItemTemplate>
  <EditItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /><asp:LinkButton ID="btnUpdate" runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton ID="btnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Title"><ItemTemplate><%# Eval("CODE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtTitle" runat="server" Text='<%# Eval("CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Rate"><ItemTemplate><%# Eval("AMOUNT") %></ItemTemplate><EditItemTemplate><c0:CustomTextBox ID="txtRate" runat="server" Text='<%# Eval("AMOUNT") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Emp Type"><ItemTemplate><%# Eval("EMP_TYPE") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlEmpType" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Special Rate"><ItemTemplate><asp:CheckBox ID="chkSpecialRate" runat="server" Enabled="false" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkSpecialRate" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Skilled"><ItemTemplate><asp:CheckBox ID="chkSkilled" runat="server" Enabled="false" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkSkilled" runat="server" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="btnDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</form>
</body>
</html>
