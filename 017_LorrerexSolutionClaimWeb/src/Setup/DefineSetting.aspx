<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseDefineSetting" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Define Setting</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <lw:CustomTextBox ID="txtFilter" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    <asp:GridView ID="gvClaimSetting" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,CODE" ShowHeaderWhenEmpty="true" OnRowCommand="gvClaimSetting_RowCommand" OnRowDataBound="gvClaimSetting_RowDataBound"
        OnRowEditing="gvClaimSetting_RowEditing" OnRowCancelingEdit="gvClaimSetting_RowCancelingEdit" OnRowUpdating="gvClaimSetting_RowUpdating" OnRowDeleting="gvClaimSetting_RowDeleting">
        <Columns>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
            <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:Label ID="lblCode" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" /></ItemTemplate><EditItemTemplate><asp:Label ID="lblDesc" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Prorate Method"><ItemTemplate><asp:Label ID="lblProrateMethod" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlProrateMethod" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Process Method"><ItemTemplate><asp:Label ID="lblProcessMethod" runat="server" /></ItemTemplate>
                <EditItemTemplate><asp:DropDownList ID="ddlProcessMethod" runat="server" /><asp:HiddenField ID="hidIsTravelRequest" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Setting"><ItemTemplate><asp:LinkButton ID="btnGoTo" runat="server" Text="Setting" CommandName="GOTO" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="subFooter" runat="server">
        <asp:RadioButtonList ID="rblType" runat="server" RepeatDirection="Horizontal" />
        <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    </div>
</form>
</body>
</html>
