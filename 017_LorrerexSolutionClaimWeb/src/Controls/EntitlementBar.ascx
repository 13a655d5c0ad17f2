<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Controls.EntitlementBar" %>
<asp:GridView ID="gvEntitlement" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvEntitlement_RowDataBound" OnRowCommand="gvEntitlement_RowCommand"
    OnRowEditing="gvEntitlement_RowEditing" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowUpdating="gvEntitlement_RowUpdating" OnRowDeleting="gvEntitlement_RowDeleting">
    <Columns>
        <asp:TemplateField HeaderText="Dependant"><ItemTemplate><asp:Label ID="lblDependant" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblEntitlement" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Taken"><ItemTemplate><asp:Label ID="lblTaken" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Pending"><ItemTemplate><asp:Label ID="lblPending" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Balance"><ItemTemplate><asp:Label ID="lblBalance" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Bring Forward"><ItemTemplate><asp:Label ID="lblBringForward" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Bonus"><ItemTemplate><asp:Label ID="lblBonus" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
