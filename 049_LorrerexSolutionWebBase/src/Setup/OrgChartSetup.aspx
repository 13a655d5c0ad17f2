<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseOrgChartSetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Org Chart Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" />
    <asp:GridView ID="gvOrgChart" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
        OnRowCommand="gvOrgChart_RowCommand" OnRowDataBound="gvOrgChart_RowDataBound" OnRowEditing="gvOrgChart_RowEditing"
        OnRowCancelingEdit="gvOrgChart_RowCancelingEdit" OnRowUpdating="gvOrgChart_RowUpdating" OnRowDeleting="gvOrgChart_RowDeleting">
        <Columns>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
            <asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblValue1" runat="server" /></ItemTemplate>
                <EditItemTemplate><asp:DropDownList ID="ddlValue1" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Code Category"><ItemTemplate><asp:Label ID="lblValue2" runat="server" /></ItemTemplate>
                <EditItemTemplate><asp:DropDownList ID="ddlValue2" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Label"><ItemTemplate><asp:Label ID="lblValue3" runat="server" /></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtValue3" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Sort No"><ItemTemplate><asp:Label ID="lblSortNo" runat="server" /></ItemTemplate>
                <EditItemTemplate><lw:CustomTextBox ID="txtSortNo" runat="server" /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
