<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Application.ClaimImportTransLog" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Claim Import Transaction Log</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainHeader" runat="server">
            <asp:Label ID="lblDateFrom" runat="server" Text="Date From" />
            <c1:UiDatePicker ID="dpDateFrom" runat="server" />
            <asp:Label ID="lblDateTo" runat="server" Text="To" />
            <c1:UiDatePicker ID="dpDateTo" runat="server" />
            <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
        </div>
        <div id="divMainContent" runat="server">
            <asp:GridView ID="gvLog" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true"
                OnRowCommand="gvLog_RowCommand" OnRowDataBound="gvLog_RowDataBound" OnRowEditing="gvLog_RowEditing"
                OnRowCancelingEdit="gvLog_RowCancelingEdit" OnRowUpdating="gvLog_RowUpdating" OnRowDeleting="gvLog_RowDeleting">
                <Columns>
                    <asp:TemplateField HeaderText="User ID"><ItemTemplate><asp:Label ID="lblUserId" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Label ID="lblDate" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Time"><ItemTemplate><asp:Label ID="lblTime" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Status"><ItemTemplate><asp:Label ID="lblStatus" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField><ItemTemplate><asp:Button ID="btnDetail" runat="server" Text="Detail" CommandName="Detail" /><asp:Button ID="btnMessage" runat="server" Text="Message" CommandName="Message" /></ItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
        <c1:UiDialog ID="udMessage" runat="server" />
        <div id="divMainFooter" runat="server"></div>
    </form>
</body>
</html>
