<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.Setup.BasePhEveSetup" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Public Holiday Eve Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
<asp:Label ID="lblYear" runat="server" Text="Year" AssociatedControlID="ddlYear" /> <asp:DropDownList ID="ddlYear" runat="server" />
Date <c0:UiDatePicker ID="udpDate" runat="server" />
<asp:Label ID="lblDesc" runat="server" Text="Description" AssociatedControlID="txtDesc" /> <asp:TextBox ID="txtDesc" runat="server" />
<asp:Label ID="lblState" runat="server" Text="State" AssociatedControlID="txtState" /> <asp:TextBox ID="txtState" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<%-- Columns in the order of the page's Col constants: select, year, date, description, state. --%>
<asp:GridView ID="gvPhEve" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Year" DataField="FINPERIOD" />
<asp:TemplateField HeaderText="Date"><ItemTemplate><asp:HiddenField ID="hidDate" runat="server" Value='<%# Eval("DATE") %>' /><c0:UiDatePicker ID="udpSubDate" runat="server" CssClass="udpSubDate" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Description"><ItemTemplate><asp:TextBox ID="txtSubDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="State"><ItemTemplate><asp:TextBox ID="txtSubState" runat="server" Text='<%# Eval("STATE") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</form>
</body>
</html>
