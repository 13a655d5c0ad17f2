<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseCrossCompanySetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Cross Company Setup</title></head>
<body>
<form id="form1" runat="server">
    Company <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
    <asp:TextBox ID="txtCompany" runat="server" Visible="false" AutoPostBack="true" />
    Employee <asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" /><br />
    Module <asp:DropDownList ID="ddlModule" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" />
    Flow <asp:DropDownList ID="ddlFlow" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFlow_SelectedIndexChanged" />
    <%-- the first five columns come from tempGV (SETUP rows), then one query text box per role of the module --%>
    <lw:BaseCustomGridView ID="gvCrossDb" runat="server" AutoGenerateColumns="false" />
    <lw:BaseCustomGridView ID="tempGV" runat="server" AutoGenerateColumns="false" Visible="false">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMPID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Name" DataField="EMPNAME" />
            <asp:BoundField HeaderText="Company" DataField="EMPCOM" />
            <asp:BoundField HeaderText="Email" DataField="REPEMAIL" />
        </Columns>
    </lw:BaseCustomGridView>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</form>
</body>
</html>
