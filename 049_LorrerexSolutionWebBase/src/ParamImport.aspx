<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseParamImport" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Parameter Import</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h3>Parameter Import</h3>
    <asp:Label ID="lblMsg" runat="server" />
    <lw:BaseCustomGridView ID="gvParams" runat="server" AutoGenerateColumns="false" OnRowCommand="gvParams_RowCommand" OnRowDataBound="gvParams_RowDataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Code" DataField="CODE" NullDisplayText=" " />
            <asp:BoundField HeaderText="Value 1" DataField="VALUE1" NullDisplayText=" " />
            <asp:BoundField HeaderText="Value 2" DataField="VALUE2" NullDisplayText=" " />
            <asp:BoundField HeaderText="Value 3" DataField="VALUE3" NullDisplayText=" " />
            <asp:BoundField HeaderText="Category" DataField="CATEGORY" NullDisplayText=" " />
            <asp:BoundField HeaderText="Sort No" DataField="SORT_NO" NullDisplayText=" " />
        </Columns>
    </lw:BaseCustomGridView>
    <asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" />
</form>
</body>
</html>
