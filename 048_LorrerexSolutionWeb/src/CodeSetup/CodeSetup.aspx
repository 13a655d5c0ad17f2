<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.CodeSetup.CodeSetup" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Code Setup</title>
<script type="text/javascript">function SetValues(id) { __doPostBack('ddlCategoryFilter', 'UpdateDdl'); }</script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:HiddenField ID="hidCustomKey" runat="server" />
    <table><tr>
        <td>Category <asp:DropDownList ID="ddlCategoryFilter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCategoryFilter_SelectedIndexChanged" />
            <asp:LinkButton ID="lbtnAdd" runat="server" Text="Add Category" />
            <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete Category" OnClick="lbtnDelete_Click" /></td>
        <td id="tdMapCode" runat="server">Map Code <asp:DropDownList ID="ddlMapCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMapCode_SelectedIndexChanged" /></td>
        <td>Password <asp:TextBox ID="txtParamPwd" runat="server" TextMode="Password" AutoPostBack="true" OnTextChanged="txtParamPwd_TextChanged" /></td>
    </tr></table>
    <div id="divList" runat="server">
        <asp:GridView ID="gvCode" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" OnDataBound="gvCode_DataBound" OnRowDataBound="gvCode_RowDataBound"
            OnRowCommand="gvCode_RowCommand" OnRowEditing="gvCode_RowEditing" OnRowCancelingEdit="gvCode_RowCancelingEdit" OnRowUpdating="gvCode_RowUpdating" OnRowDeleting="gvCode_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:LinkButton ID="lbtnShow" runat="server" Text="Add" CommandName="Show" /></HeaderTemplate>
                    <ItemTemplate><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' Visible="false" />
                        <asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="Edit" />
                        <asp:LinkButton ID="lbtnDeleteCode" runat="server" Text="Delete" CommandName="Delete" /></ItemTemplate>
                    <EditItemTemplate><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' Visible="false" />
                        <asp:ImageButton ID="ibtnUpdateCode" runat="server" AlternateText="Update" CommandName="Update" />
                        <asp:LinkButton ID="lbtnCancel" runat="server" Text="Cancel" CommandName="Cancel" /></EditItemTemplate>
                    <FooterTemplate><asp:LinkButton ID="lbtnInsert" runat="server" Text="Insert" CommandName="Insert" />
                        <asp:LinkButton ID="lbtnCancelInsert" runat="server" Text="Cancel" CommandName="CancelInsert" /></FooterTemplate>
                </asp:TemplateField>
            </Columns>
            <EmptyDataTemplate>
                <table>
                    <tr><th scope="col"></th><th id="thCode" runat="server" scope="col">Code</th><th id="thDesc" runat="server" scope="col">Description</th><asp:PlaceHolder ID="phTitle" runat="server" /></tr>
                    <tr id="trEmptyRow" runat="server"><td><asp:LinkButton ID="lbtnInsertEmpty" runat="server" Text="Insert" CommandName="InsertEmpty" /></td>
                        <td id="tdEmptyCode" runat="server"><asp:TextBox ID="txtCode" runat="server" /></td><td id="tdEmptyDesc" runat="server"><asp:TextBox ID="txtDesc" runat="server" /></td><td id="tdControls" runat="server"><asp:PlaceHolder ID="phControls" runat="server" /></td></tr>
                    <tr id="trNoRecords" runat="server"><td id="tdNoRecords" runat="server">No Record! <asp:LinkButton ID="lbtnShowEmpty" runat="server" Text="Add" CommandName="ShowEmpty" /></td></tr>
                </table>
            </EmptyDataTemplate>
        </asp:GridView>
        <uc:CustomPager ID="custPager" runat="server" />
    </div>
    <lw:UiDialog ID="uiCodeSetup" runat="server" Title="Category" TriggerBy="#lbtnAdd" Url="CategorySetup.aspx" />
</form>
</body>
</html>
