<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseMappingGroupSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mapping Group Setup</title>
<script type="text/javascript">function ShowKey(ddl, lblId) { document.getElementById(lblId).innerHTML = ddl.value; }</script></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hidModule" runat="server" />
    <div id="dvMain" runat="server">
        <asp:Label ID="lblPage" runat="server" Text="Page:" /> <asp:DropDownList ID="ddlPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPage_SelectedIndexChanged" />
        <asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" ShowHeaderWhenEmpty="true" OnRowCancelingEdit="gv_RowCancelingEdit" OnRowDataBound="gv_RowDataBound"
            OnRowCommand="gv_RowCommand" OnRowEditing="gv_RowEditing" OnRowDeleting="gv_RowDeleting" OnRowUpdating="gv_RowUpdating">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:LinkButton ID="lbtnAdd" runat="server" Text="Add" CommandName="Add" /></HeaderTemplate>
                    <ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' />
                        <asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="Edit" /> <asp:LinkButton ID="ibtnDelete" runat="server" Text="Delete" CommandName="Delete" /></ItemTemplate>
                    <EditItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' />
                        <asp:LinkButton ID="lbtnUpdate" runat="server" Text="Save" CommandName="Update" /> <asp:LinkButton ID="lbtnCancel" runat="server" Text="Cancel" CommandName="Cancel" />
                        <asp:LinkButton ID="ibtnDelete" runat="server" Text="Delete" CommandName="Delete" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Role"><ItemTemplate><asp:Label ID="lblRole" runat="server" Text='<%# Eval("ROLE") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:HiddenField ID="hidRole" runat="server" Value='<%# Eval("ROLE") %>' /><asp:DropDownList ID="ddlGvRole" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblValue1" runat="server" Text='<%# Eval("VALUE1") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:HiddenField ID="hidValue1" runat="server" Value='<%# Eval("VALUE1") %>' /><asp:DropDownList ID="ddlValue1" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Column"><ItemTemplate><asp:Label ID="lblValue2" runat="server" Text='<%# Eval("VALUE2") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:Label ID="lblValue2" runat="server" Text='<%# Eval("VALUE2") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Label"><ItemTemplate><asp:Label ID="lblValue3" runat="server" Text='<%# Eval("VALUE3") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:TextBox ID="txtValue3" runat="server" Text='<%# Eval("VALUE3") %>' /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Sort No"><ItemTemplate><asp:Label ID="lblSortNo" runat="server" Text='<%# Eval("SORT_NO") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:TextBox ID="txtSortNo" runat="server" Text='<%# Eval("SORT_NO") %>' /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </div>
</form>
</body>
</html>
