<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.MailRouteSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Mail Route Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblClaimCode" runat="server" Text="Claim" />
        <asp:DropDownList ID="ddlClaimCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" />
        <asp:Label ID="lblEvent" runat="server" Text="Event" />
        <asp:DropDownList ID="ddlEvent" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEvent_SelectedIndexChanged" />
        <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        <asp:GridView ID="gvMail" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
            OnRowCommand="gvMail_RowCommand" OnRowDataBound="gvMail_RowDataBound" OnRowEditing="gvMail_RowEditing"
            OnRowCancelingEdit="gvMail_RowCancelingEdit" OnRowUpdating="gvMail_RowUpdating" OnRowDeleting="gvMail_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                    <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Level"><ItemTemplate><asp:Label ID="lblLevel" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Mail Alert"><ItemTemplate><asp:Label ID="lblMailAlert" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkMailAlert" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="To Applicant"><ItemTemplate><asp:Label ID="lblToApplicant" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkToApplicant" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="To Previous Level"><ItemTemplate><asp:Label ID="lblToPrev" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkToPrev" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="To Current Level"><ItemTemplate><asp:Label ID="lblToCurr" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkToCurr" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="To Next Level"><ItemTemplate><asp:Label ID="lblToNext" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkToNext" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="CC Group"><ItemTemplate><asp:Label ID="lblCcGroupName" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlCcGroupName" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnCreate" runat="server" Text="Create Route" CommandName="ADD" OnClick="btnCreate_Click" />
    </form>
</body>
</html>
