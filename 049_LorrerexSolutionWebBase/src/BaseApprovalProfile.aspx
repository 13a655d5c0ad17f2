<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseApprovalProfile" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approval Profile</title></head>
<body>
<script type="text/javascript">
    // Edit opens the profile code dialog (ApprovalProfileSetup); its Save calls SetValues, which reloads the profiles.
    function OpenCodeDialog(id) { $OpenDialog('uiCodeSetup', { title: 'Approval Profile', url: 'ApprovalProfileSetup.aspx' + (id ? '?p=' + encodeURIComponent(id) : '') }); return false; }
    function SetValues(id) { __doPostBack('ddlGroup', 'UpdateDll' + id); }
</script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div id="divList" runat="server">
        <asp:Label ID="lblType" runat="server" Text="Approval Profile" />
        <asp:DropDownList ID="ddlGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" />
        <asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" />
        <lw:UiDialog ID="uiCodeSetup" runat="server" Title="Approval Profile" Url="ApprovalProfileSetup.aspx" />
        <uc:DataFilter ID="ddlGrouping" runat="server" />
        <asp:Label ID="lbllevel" runat="server" Text="Level" /> <asp:TextBox ID="txtLevel" runat="server" />
        <span id="trFlatLevel1" runat="server" visible="false"><asp:Label ID="lblFlatType" runat="server" Text="Flat" /> <asp:CheckBox ID="chkFlatType" runat="server" /></span>
        <span id="trFlatLevel2" runat="server" visible="false"><asp:Label ID="lblFlatLevel" runat="server" Text="Flat Level" /> <asp:TextBox ID="txtFlatLevel" runat="server" /></span>
        <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
        <asp:GridView ID="gvApprovalGroup" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnRowDataBound="gvApprovalGroup_RowDataBound"
            OnRowDeleting="gv_RowDeleting" OnRowEditing="gv_RowEditing" OnRowUpdating="gv_RowUpdating" OnRowCancelingEdit="gv_RowCancelingEdit">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' />
                        <asp:LinkButton ID="lbtnEdit" runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
                    <EditItemTemplate><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' />
                        <asp:LinkButton ID="lbtnUpdate" runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton ID="lbtnCancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("SUP_NO") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Level">
                    <ItemTemplate><asp:Label ID="lblLevel" runat="server" Text='<%# Eval("LEVEL") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:TextBox ID="txtLevel" runat="server" Text='<%# Eval("LEVEL") %>' /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Flat" Visible="false">
                    <ItemTemplate><asp:Label ID="lblFlatType" runat="server" Text='<%# Eval("FLAT") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:HiddenField ID="hidFlatType" runat="server" Value='<%# Eval("FLAT") %>' /><asp:CheckBox ID="chkFlatType" runat="server" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Flat Level" Visible="false">
                    <ItemTemplate><asp:Label ID="lblFlatLevel" runat="server" Text='<%# Eval("FLAT_LEVEL") %>' /></ItemTemplate>
                    <EditItemTemplate><asp:TextBox ID="txtFlatLevel" runat="server" Text='<%# Eval("FLAT_LEVEL") %>' /></EditItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </div>
</form>
</body>
</html>
