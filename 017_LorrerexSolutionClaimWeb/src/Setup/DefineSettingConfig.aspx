<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseDefineSettingConfig" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Define Setting</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Label ID="lblClaim" runat="server" Text="Claim" /> <asp:Label ID="lblClaimCode" runat="server" />
    <asp:Label ID="lblBenefitScheme" runat="server" Text="Benefit Scheme" AssociatedControlID="ddlBenefitScheme" />
    <asp:DropDownList ID="ddlBenefitScheme" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlBenefitScheme_SelectedIndexChanged" />
    <%-- DataKeyNames: ID, the key, the stored value (RowDataBound reads Values[1] and [2]); columns: delete, key, description, value --%>
    <asp:GridView ID="gvSetting" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,SETTINGKEY,SETTINGVALUE" ShowHeaderWhenEmpty="true" OnRowCommand="gvSetting_RowCommand" OnRowDataBound="gvSetting_RowDataBound"
        OnRowEditing="gvSetting_RowEditing" OnRowCancelingEdit="gvSetting_RowCancelingEdit" OnRowUpdating="gvSetting_RowUpdating" OnRowDeleting="gvSetting_RowDeleting">
        <Columns>
            <asp:CommandField ShowDeleteButton="true" />
            <asp:TemplateField HeaderText="Key"><ItemTemplate><asp:Label ID="lblKey" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Value"></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</form>
</body>
</html>
