<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseReportSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblTitle" runat="server" Text="Report Setup" /><br />
    <asp:Label ID="lblRole" runat="server" Text="Role" /> <asp:DropDownList ID="ddlRole" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRole_SelectedIndexChanged" />
    <div id="dvContent" runat="server">
        <asp:GridView ID="gvReport" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowCommand="gvReport_RowCommand" OnRowDataBound="gvReport_RowDataBound" OnRowDeleting="gvReport_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:LinkButton ID="lbtnInsert" runat="server" Text="Add" CommandName="Insert" /></HeaderTemplate>
                    <ItemTemplate><asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="Update" CommandArgument='<%# Eval("ID") %>' />
                        <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="Delete" CommandArgument='<%# Eval("ID") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField HeaderText="Report" DataField="VALUE" />
                <asp:BoundField HeaderText="Name" DataField="NAME" />
                <asp:BoundField HeaderText="Template" DataField="TEMPLATE" />
                <asp:BoundField HeaderText="Sort No" DataField="SORT_NO" />
                <asp:TemplateField HeaderText="Status"><ItemTemplate><asp:Label ID="lblStatus" runat="server" Text='<%# Eval("ACTIVE") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </div>
</form>
</body>
</html>
