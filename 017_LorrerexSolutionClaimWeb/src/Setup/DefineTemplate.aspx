<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseDefineTemplate" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Define Template</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <lw:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
    <asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" />
    <%-- DataKeyNames: ID, then the code (RowDeleting reads Values[1]); columns 7-13 are the ones InitControls shows by setting --%>
    <asp:GridView ID="gvClaimTemplate" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,CODE" ShowHeaderWhenEmpty="true" OnRowCommand="gvClaimTemplate_RowCommand" OnRowDataBound="gvClaimTemplate_RowDataBound"
        OnRowEditing="gvClaimTemplate_RowEditing" OnRowCancelingEdit="gvClaimTemplate_RowCancelingEdit" OnRowUpdating="gvClaimTemplate_RowUpdating" OnRowDeleting="gvClaimTemplate_RowDeleting">
        <Columns>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
            <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDesc" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Template"><ItemTemplate><asp:Label ID="lblTemplateFile" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlTemplateFile" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Allowance"><ItemTemplate><asp:Label ID="lblAllowanceCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlAllowanceCode" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Transport"><ItemTemplate><asp:Label ID="lblIsTransportClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkIsTransportClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Include Pending"><ItemTemplate><asp:Label ID="lblIsIncludePending" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkIsIncludePending" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Capping Exception"><ItemTemplate><asp:Label ID="lblCappingException" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkCappingException" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Dependant"><ItemTemplate><asp:Label ID="lblDependant" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlDependant" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Company"><ItemTemplate><asp:Label ID="lblCompanyCode" runat="server" /></ItemTemplate><EditItemTemplate><lw:UiMultiSelect ID="ddlCompanyCode" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Hidden"><ItemTemplate><asp:Label ID="lblIsHiddenClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkIsHiddenClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Negative"><ItemTemplate><asp:Label ID="lblIsNegativeClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlIsNegativeClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Supervisor Query"><ItemTemplate><asp:Label ID="lblSupQuery" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtSupQuery" runat="server" /></EditItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Range Amount"><ItemTemplate><asp:Label ID="lblRangeAmount" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtRangeAmount" runat="server" /></EditItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
