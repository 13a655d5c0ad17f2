<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.MileageSetup" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Mileage Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:GridView ID="gvMileage" runat="server" AutoGenerateColumns="false" DataKeyNames="EMP_NO"
            OnRowCommand="gvMileage_RowCommand" OnRowDataBound="gvMileage_RowDataBound" OnRowEditing="gvMileage_RowEditing"
            OnRowCancelingEdit="gvMileage_RowCancelingEdit" OnRowUpdating="gvMileage_RowUpdating">
            <Columns>
                <asp:CommandField ShowEditButton="true" />
                <asp:BoundField HeaderText="Emp No" DataField="EMP_NO" ReadOnly="true" />
                <asp:TemplateField HeaderText="Mileage"><ItemTemplate><%# Eval("MILEAGE") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtMileage" runat="server" Text='<%# Eval("MILEAGE") %>' /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
