<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseSwitchCompanySetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Switch Company Setup</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="lblTitle" runat="server" Text="Switch Company Setup" /></h3>
    Company <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
    Employee <asp:DropDownList ID="ddlEmployee" runat="server" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <%-- the grid's first column (chkDel, hidEmpNo) comes from tempGV; then Emp No, Name and one check box per company --%>
    <lw:BaseCustomGridView ID="gvData" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvData_RowDataBound" />
    <lw:BaseCustomGridView ID="tempGV" runat="server" AutoGenerateColumns="false" Visible="false">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkDel" runat="server" /><asp:HiddenField ID="hidEmpNo" runat="server" Value='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </lw:BaseCustomGridView>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</form>
</body>
</html>
