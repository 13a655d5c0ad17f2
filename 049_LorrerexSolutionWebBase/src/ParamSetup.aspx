<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseParamSetup" EnableEventValidation="false" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Parameter Setup</title>
<script type="text/javascript">
    function CheckUnCheckAll(chk, name, gridId) {
        var boxes = document.getElementById(gridId).getElementsByTagName('input');
        for (var i = 0; i < boxes.length; i++) if (boxes[i].type == 'checkbox' && boxes[i].id.indexOf(name) >= 0) boxes[i].checked = chk.checked;
    }
</script></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:DropDownList ID="ddlApplication" runat="server" Visible="false" AutoPostBack="true" OnSelectedIndexChanged="ddlApplication_SelectedIndexChanged" />
    <div id="tblSystem" runat="server"><table>
        <tr><td><asp:Label ID="lblDomain" runat="server" Text="Domain" /></td><td><asp:TextBox ID="txtDomain" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblStopApplication" runat="server" Text="Stop application" /></td><td><asp:CheckBox ID="chkStopApplication" runat="server" /></td>
            <td><span id="tdStopApp2" runat="server"><asp:Label ID="lblStopApplication2" runat="server" Text="All" /> <asp:CheckBox ID="chkStopApplication2" runat="server" /></span></td></tr>
        <tr><td><asp:Label ID="lblMaintenanceMsg" runat="server" Text="Maintenance message" /></td><td><asp:TextBox ID="txtStopApplication" runat="server" /></td></tr>
    </table></div>
    <div id="divParam" runat="server">
        <div id="trAddParam1" runat="server"><asp:Label ID="lblParam" runat="server" Text="Code" /> <asp:TextBox ID="txtParam" runat="server" />
            <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" /> <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" /></div>
        <asp:DataList ID="dlistGroup" runat="server">
            <ItemTemplate>
                <h3><asp:Label ID="lblHeaderGroupName" runat="server" Text='<%# Eval("GROUP_NAME") %>' /></h3>
                <asp:DataGrid ID="grdParam" runat="server" AutoGenerateColumns="false" OnItemDataBound="grdParam_ItemDataBound">
                    <Columns>
                <asp:TemplateColumn HeaderText=""><HeaderTemplate><asp:CheckBox ID="chkHeader" runat="server" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkSub" runat="server" /><asp:HiddenField ID="hdnId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Visible"><ItemTemplate><asp:HiddenField ID="hidVisible" runat="server" Value='<%# Eval("VISIBLE") %>' /><asp:CheckBox ID="chkIsVisible" runat="server" /></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn HeaderText="Code" DataField="CODE" />
                <asp:TemplateColumn HeaderText="Value 1"><ItemTemplate><asp:HiddenField ID="hidVal1" runat="server" Value='<%# Eval("VALUE1") %>' /><asp:TextBox ID="txtVal1" runat="server" /><asp:DropDownList ID="ddlVal1" runat="server" /><asp:CheckBoxList ID="chkVal1" runat="server" RepeatDirection="Horizontal" /><asp:RadioButtonList ID="rbtnVal1" runat="server" RepeatDirection="Horizontal" /><lw:UiDatePicker ID="uiVal1" runat="server" CssClass="uiVal1" /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Value 2"><ItemTemplate><asp:HiddenField ID="hidVal2" runat="server" Value='<%# Eval("VALUE2") %>' /><asp:TextBox ID="txtVal2" runat="server" /><asp:DropDownList ID="ddlVal2" runat="server" /><asp:CheckBoxList ID="chkVal2" runat="server" RepeatDirection="Horizontal" /><asp:RadioButtonList ID="rbtnVal2" runat="server" RepeatDirection="Horizontal" /><lw:UiDatePicker ID="uiVal2" runat="server" CssClass="uiVal2" /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Value 3"><ItemTemplate><asp:HiddenField ID="hidVal3" runat="server" Value='<%# Eval("VALUE3") %>' /><asp:TextBox ID="txtVal3" runat="server" /><asp:DropDownList ID="ddlVal3" runat="server" /><asp:CheckBoxList ID="chkVal3" runat="server" RepeatDirection="Horizontal" /><asp:RadioButtonList ID="rbtnVal3" runat="server" RepeatDirection="Horizontal" /><lw:UiDatePicker ID="uiVal3" runat="server" CssClass="uiVal3" /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Description"><ItemTemplate><asp:Label ID="lblDescription" runat="server" Text='<%# Eval("DESCRIPTION") %>' /><asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("DESCRIPTION") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Group"><ItemTemplate><asp:TextBox ID="txtGroupName" runat="server" Text='<%# Eval("GROUP_NAME") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Type 1"><ItemTemplate><asp:HiddenField ID="hidDataType1" runat="server" Value='<%# Eval("DATA_TYPE1") %>' /><asp:DropDownList ID="ddlDataType1" runat="server" /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Type 2"><ItemTemplate><asp:HiddenField ID="hidDataType2" runat="server" Value='<%# Eval("DATA_TYPE2") %>' /><asp:DropDownList ID="ddlDataType2" runat="server" /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Type 3"><ItemTemplate><asp:HiddenField ID="hidDataType3" runat="server" Value='<%# Eval("DATA_TYPE3") %>' /><asp:DropDownList ID="ddlDataType3" runat="server" /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Lookup 1"><ItemTemplate><asp:TextBox ID="txtLookup1" runat="server" Text='<%# Eval("LOOKUP1") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Lookup 2"><ItemTemplate><asp:TextBox ID="txtLookup2" runat="server" Text='<%# Eval("LOOKUP2") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Lookup 3"><ItemTemplate><asp:TextBox ID="txtLookup3" runat="server" Text='<%# Eval("LOOKUP3") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Category"><ItemTemplate><asp:TextBox ID="txtCategory" runat="server" Text='<%# Eval("CATEGORY") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Genre"><ItemTemplate><asp:TextBox ID="txtGenre" runat="server" Text='<%# Eval("GENRE") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Role"><ItemTemplate><asp:TextBox ID="txtRole" runat="server" Text='<%# Eval("ROLE") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="Sort No"><ItemTemplate><asp:TextBox ID="txtSortNo" runat="server" Text='<%# Eval("SORT_NO") %>' /></ItemTemplate></asp:TemplateColumn>
                    </Columns>
                </asp:DataGrid>
            </ItemTemplate>
        </asp:DataList>
    </div>
    Password <asp:TextBox ID="txtParamPwd" runat="server" TextMode="Password" /> <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Label ID="lblResult" runat="server" />
</form>
</body>
</html>
