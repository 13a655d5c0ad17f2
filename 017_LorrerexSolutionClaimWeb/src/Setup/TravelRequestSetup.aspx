<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.TravelRequestSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Travel Requisition Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="hidIndex" runat="server" />
        <div id="accordion" runat="server">
            <h3>Travel Request</h3>
            <div>
                <asp:Label ID="lblReqCode" runat="server" Text="Code" />
                <asp:TextBox ID="txtReqCode" runat="server" />
                <asp:Label ID="lblReqDescription" runat="server" Text="Description" />
                <asp:TextBox ID="txtReqDescription" runat="server" />
                <asp:Label ID="lblReqTemplateFile" runat="server" Text="Template File" />
                <asp:DropDownList ID="ddlReqTemplateFile" runat="server" />
                <asp:Button ID="btnSaveRequest" runat="server" Text="Save" OnClick="btnSaveRequest_Click" />
                <asp:GridView ID="gvRequest" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
                    OnRowCommand="gvRequest_RowCommand" OnRowDataBound="gvRequest_RowDataBound" OnRowEditing="gvRequest_RowEditing"
                    OnRowCancelingEdit="gvRequest_RowCancelingEdit" OnRowUpdating="gvRequest_RowUpdating" OnRowDeleting="gvRequest_RowDeleting">
                    <Columns>
                        <asp:TemplateField>
                            <HeaderTemplate><asp:Button ID="btnAddRowRequest" runat="server" Text="Add" OnClick="btnAddRowRequest_Click" /></HeaderTemplate>
                            <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                            <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Expense"><ItemTemplate><asp:Label ID="lblExpense" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlExpense" runat="server" /></EditItemTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="Ordering"><ItemTemplate><asp:Label ID="lblOrdering" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtOrdering" runat="server" /></EditItemTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="Predefined"><ItemTemplate><asp:Label ID="lblPredefined" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkPredefined" runat="server" /></EditItemTemplate></asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </div>
            <h3>Travel Expense</h3>
            <div>
                <asp:Label ID="lblExpCode" runat="server" Text="Code" />
                <asp:TextBox ID="txtExpCode" runat="server" />
                <asp:Label ID="lblExpDescription" runat="server" Text="Description" />
                <asp:TextBox ID="txtExpDescription" runat="server" />
                <asp:Label ID="lblExpTemplateFile" runat="server" Text="Template File" />
                <asp:DropDownList ID="ddlExpTemplateFile" runat="server" />
                <asp:Button ID="btnSaveExpense" runat="server" Text="Save" OnClick="btnSaveExpense_Click" />
                <asp:GridView ID="gvExpense" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
                    OnRowCommand="gvExpense_RowCommand" OnRowDataBound="gvExpense_RowDataBound" OnRowEditing="gvExpense_RowEditing"
                    OnRowCancelingEdit="gvExpense_RowCancelingEdit" OnRowUpdating="gvExpense_RowUpdating" OnRowDeleting="gvExpense_RowDeleting">
                    <Columns>
                        <asp:TemplateField>
                            <HeaderTemplate><asp:Button ID="btnAddRowExpense" runat="server" Text="Add" OnClick="btnAddRowExpense_Click" /></HeaderTemplate>
                            <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                            <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Expense"><ItemTemplate><asp:Label ID="lblExpense" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlExpense" runat="server" /></EditItemTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="Ordering"><ItemTemplate><asp:Label ID="lblOrdering" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtOrdering" runat="server" /></EditItemTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="Predefined"><ItemTemplate><asp:Label ID="lblPredefined" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkPredefined" runat="server" /></EditItemTemplate></asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </div>
        </div>
    </form>
</body>
</html>
