<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.SupervisorAccessSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Supervisor Access Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:RadioButtonList ID="rblAccess" runat="server">
            <asp:ListItem Value="0" Text="Supervisor cannot edit claims" />
            <asp:ListItem Value="1" Text="Supervisor can edit claims" />
            <asp:ListItem Value="2" Text="By claim and level" />
        </asp:RadioButtonList>
        <c1:CustomTextBox ID="txtFilter" runat="server" />
        <div id="mainContent" runat="server">
            <asp:GridView ID="gvAccess" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
                OnRowCommand="gvAccess_RowCommand" OnRowDataBound="gvAccess_RowDataBound" OnRowEditing="gvAccess_RowEditing"
                OnRowCancelingEdit="gvAccess_RowCancelingEdit" OnRowUpdating="gvAccess_RowUpdating" OnRowDeleting="gvAccess_RowDeleting">
                <Columns>
                    <asp:CommandField ShowDeleteButton="true" ButtonType="Image" DeleteText="Delete" DeleteImageUrl="~/Images/trash.gif" />
                    <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Level"><ItemTemplate><asp:Label ID="lblLevel" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Editable"><ItemTemplate><asp:CheckBox ID="chkEditable" runat="server" /></ItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
        <asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    </form>
</body>
</html>
