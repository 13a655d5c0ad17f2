<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.EntitlementSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Entitlement Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="mainHeader" runat="server">
            <asp:Label ID="lblBenefitScheme" runat="server" Text="Benefit Scheme" />
            <asp:DropDownList ID="ddlBenefitScheme" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlBenefitScheme_SelectedIndexChanged" />
            <asp:Button ID="btnAddNew" runat="server" Text="New" OnClick="btnAddNew_Click" />
            <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
            <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
            <asp:Label ID="lblClaimCode" runat="server" Text="Claim" />
            <asp:DropDownList ID="ddlClaimCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" />
            <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        </div>
        <div id="subHeader" runat="server" visible="false">
            <asp:Label ID="lblCode" runat="server" Text="Benefit Scheme" />
            <asp:TextBox ID="txtCode" runat="server" />
            <asp:Label ID="lblDesc" runat="server" Text="Description" />
            <asp:TextBox ID="txtDesc" runat="server" />
            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
        </div>
        <div id="mainContent" runat="server">
            <%-- Each row also holds, hidden, the header's list and label names: mono's FindControl on a row that lacks a name
                 finds the page's control of that name, which the row binding would then overwrite. --%>
            <asp:GridView ID="gvEntitlement" runat="server" AutoGenerateColumns="false" DataKeyNames="ID,TRNNO" ShowHeaderWhenEmpty="true"
                OnRowCommand="gvEntitlement_RowCommand" OnRowDataBound="gvEntitlement_RowDataBound" OnRowEditing="gvEntitlement_RowEditing"
                OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowUpdating="gvEntitlement_RowUpdating" OnRowDeleting="gvEntitlement_RowDeleting">
                <Columns>
                    <asp:TemplateField>
                        <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                        <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                        <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Benefit Scheme"><ItemTemplate><asp:Label ID="lblBenefitScheme" runat="server" /><asp:DropDownList ID="ddlBenefitScheme" runat="server" Visible="false" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlBenefitScheme" runat="server" /><asp:Label ID="lblBenefitScheme" runat="server" Visible="false" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /><asp:DropDownList ID="ddlClaimCode" runat="server" Visible="false" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimCode" runat="server" /><asp:Label ID="lblClaimCode" runat="server" Visible="false" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblEntitlement" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtEntitlement" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Range Type"><ItemTemplate><asp:Label ID="lblRangeType" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlRangeType" runat="server" /></EditItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:GridView ID="gvDetail" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
                OnRowCommand="gvDetail_RowCommand" OnRowDataBound="gvDetail_RowDataBound" OnRowEditing="gvDetail_RowEditing"
                OnRowCancelingEdit="gvDetail_RowCancelingEdit" OnRowUpdating="gvDetail_RowUpdating" OnRowDeleting="gvDetail_RowDeleting">
                <Columns>
                    <asp:TemplateField>
                        <HeaderTemplate><asp:Button ID="btnAddDetail" runat="server" Text="Add" OnClick="btnAddDetail_Click" /></HeaderTemplate>
                        <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                        <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Dependant Type"><ItemTemplate><asp:Label ID="lblDependantType" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlDependantType" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblEntitlement" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtEntitlement" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Dependant Claim"><ItemTemplate><asp:Label ID="lblDependantClaim" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtDependantClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="From"><ItemTemplate><asp:Label ID="lblFrom" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtFrom" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="To"><ItemTemplate><asp:Label ID="lblTo" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtTo" runat="server" /></EditItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Block Year"><ItemTemplate><asp:Label ID="lblBlockYear" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtBlockYear" runat="server" /></EditItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnBackHome" runat="server" Text="Back" OnClick="btnBackHome_OnClick" />
        </div>
    </form>
</body>
</html>
