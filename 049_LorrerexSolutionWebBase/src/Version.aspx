<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseVersion" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Version</title></head>
<body>
<form id="form1" runat="server">
    <h3>Version</h3>
    <asp:DropDownList ID="ddlFilter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged">
        <asp:ListItem Value="">All</asp:ListItem>
        <asp:ListItem Value="Lorrerex">Lorrerex</asp:ListItem>
    </asp:DropDownList>
    <asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" />
    <lw:BaseCustomGridView ID="gvVersion" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="File" DataField="FILE_NAME" />
            <asp:BoundField HeaderText="Version" DataField="VERSION" />
            <asp:BoundField HeaderText="Modified" DataField="MODIFIED_DATE" />
        </Columns>
    </lw:BaseCustomGridView>
</form>
</body>
</html>
