<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseGKey" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Two-Factor Keys</title></head>
<body>
<form id="form1" runat="server">
    <script type="text/javascript">
        function OpenQRImage(src) {
            var img = document.createElement('img'); img.src = src;
            var box = document.getElementById('qrImage'); box.innerHTML = ''; box.appendChild(img);
        }
    </script>
    <asp:Label ID="lblFilterType" runat="server" Text="Show" />
    <asp:DropDownList ID="ddlFilter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged">
        <asp:ListItem Value="">All</asp:ListItem>
        <asp:ListItem Value="1">Generated</asp:ListItem>
        <asp:ListItem Value="2">Not generated</asp:ListItem>
    </asp:DropDownList>
    <asp:GridView ID="gv" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkId" runat="server" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Name" DataField="EMP_NAME" />
            <asp:TemplateField HeaderText="Email"><ItemTemplate><asp:Label ID="lblEmail" runat="server" Text='<%# Eval("EMAIL_AC_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Company"><ItemTemplate><asp:Label ID="lblCompany" runat="server" Text='<%# Eval("COMPANY") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Key"><ItemTemplate><asp:Label ID="lblKey" runat="server" Text='<%# Eval("G_KEY") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="QR"><ItemTemplate><asp:HiddenField ID="hidQrImage" runat="server" EnableViewState="false" Value='<%# Eval("G_KEY_QR") %>' /><asp:Button ID="imgQr" runat="server" Text="QR" Visible="false" EnableViewState="false" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="qrImage"></div>
    <asp:Button ID="btnGenerate" runat="server" Text="Generate" OnClick="btnGenerate_Click" />
    <asp:Button ID="btnSendEmail" runat="server" Text="Send Email" OnClick="btnSendEmail_Click" />
    <lw:BaseUiDialog ID="uiDialog" runat="server" Title="QR" />
</form>
</body>
</html>
