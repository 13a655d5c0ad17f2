<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BaseLocationSetup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Location Setup</title></head>
<body>
<form id="form1" runat="server">
<asp:GridView ID="gvLocation" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
  OnRowCommand="gvLocation_RowCommand" OnRowDataBound="gvLocation_RowDataBound" OnRowEditing="gvLocation_RowEditing"
  OnRowCancelingEdit="gvLocation_RowCancelingEdit" OnRowUpdating="gvLocation_RowUpdating" OnRowDeleting="gvLocation_RowDeleting">
<Columns>
<asp:TemplateField><HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" CommandName="Add" Text="Add" /></HeaderTemplate>
<ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnRowDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
<EditItemTemplate><asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Save" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Location"><ItemTemplate><%# Eval("LOCATION") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtLocation" runat="server" Text='<%# Eval("LOCATION") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Category"><ItemTemplate><%# Eval("CATEGORY") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlCategory" runat="server" /><asp:HiddenField ID="hidCategory" runat="server" Value='<%# Eval("CATEGORY") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="SSID"><ItemTemplate><%# Eval("SSID") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtSsid" runat="server" Text='<%# Eval("SSID") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Job No"><ItemTemplate><%# Eval("JOB_NO") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtJobNo" runat="server" Text='<%# Eval("JOB_NO") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Latitude"><ItemTemplate><%# Eval("LATITUDE") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtLatitude" runat="server" Text='<%# Eval("LATITUDE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Longitude"><ItemTemplate><%# Eval("LONGITUDE") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtLongitude" runat="server" Text='<%# Eval("LONGITUDE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Distance"><ItemTemplate><%# Eval("DISTANCE") %></ItemTemplate><EditItemTemplate><c0:BaseCustomTextBox ID="txtDistance" runat="server" Text='<%# Eval("DISTANCE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="QR Code">
<ItemTemplate><asp:LinkButton ID="lbtnFileName" runat="server" CommandName="Download" Text='<%# Eval("FILE_NAME") %>' /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Remove" CommandArgument='<%# Eval("ID") %>' Text='<%# string.IsNullOrEmpty(Eval("FILE_NAME").ToString().Trim()) ? "" : "Remove" %>' /></ItemTemplate>
<EditItemTemplate><asp:LinkButton ID="lbtnFileName" runat="server" CommandName="Download" Text='<%# Eval("FILE_NAME") %>' /><asp:FileUpload ID="fuQrCode" runat="server" /></EditItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
</form>
</body>
</html>
