<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseGroupFieldSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Grouping Field Setup</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Label ID="lblClaimCode" runat="server" Text="Claim" AssociatedControlID="ddlClaimCode" />
    <asp:DropDownList ID="ddlClaimCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" />
    <asp:Label ID="lblSubClaim" runat="server" Text="Sub Claim" AssociatedControlID="ddlSubClaim" />
    <asp:DropDownList ID="ddlSubClaim" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSubClaim_SelectedIndexChanged" />
    <asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" />
    <%-- DataKeyNames: the group (CLM_GROUPFIELD.ID), then its field row (CLM_GROUPFIELD_DTL.ID), as the handlers read Values[0] and [1] --%>
    <asp:GridView ID="gvGroupField" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,GROWID" ShowHeaderWhenEmpty="true" OnRowCommand="gvGroupField_RowCommand" OnRowDataBound="gvGroupField_RowDataBound"
        OnRowEditing="gvGroupField_RowEditing" OnRowCancelingEdit="gvGroupField_RowCancelingEdit" OnRowUpdating="gvGroupField_RowUpdating" OnRowDeleting="gvGroupField_RowDeleting">
        <Columns>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
            <asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblColumnName" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlColumnName" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Required"><ItemTemplate><asp:Label ID="lblRequiredField" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkRequiredField" runat="server" /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
