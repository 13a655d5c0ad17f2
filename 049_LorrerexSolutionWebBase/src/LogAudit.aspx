<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseLogAudit" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Audit Trail</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <lw:BaseUiDialog ID="uiDialog" runat="server" />
    <asp:Label ID="lblLocation" runat="server" Text="Location" /> <asp:DropDownList ID="ddlLocation" runat="server" />
    <asp:Label ID="lblOperation" runat="server" Text="Operation" /> <asp:DropDownList ID="ddlOperation" runat="server" /><br />
    <asp:Label ID="lblDateRange" runat="server" Text="Date" /> <lw:UiDatePicker ID="txtStartDate" runat="server" /> - <lw:UiDatePicker ID="txtEndDate" runat="server" />
    <asp:Label ID="lblUserId" runat="server" Text="User Id" /> <asp:TextBox ID="txtUserId" runat="server" /><br />
    <asp:Label ID="lblKey1" runat="server" Text="Key 1" /> <asp:TextBox ID="txtKey1" runat="server" />
    <asp:Label ID="lblKey2" runat="server" Text="Key 2" /> <asp:TextBox ID="txtKey2" runat="server" />
    <asp:Label ID="lblKey3" runat="server" Text="Key 3" /> <asp:TextBox ID="txtKey3" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
    <lw:BaseCustomGridView ID="gvAuditLog" runat="server" AutoGenerateColumns="false" OnRowCommand="gvAuditLog_RowCommand" OnRowDataBound="gvAuditLog_RowDataBound">
        <Columns>
            <asp:BoundField HeaderText="Time" DataField="TIME" />
            <asp:BoundField HeaderText="User Id" DataField="USER_ID" />
            <asp:BoundField HeaderText="Emp No" DataField="EMP_NO" />
            <asp:BoundField HeaderText="Location" DataField="LOCATION" />
            <asp:TemplateField HeaderText="Operation"><ItemTemplate><asp:Label ID="lblAction" runat="server" Text='<%# Eval("ACTION") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Table"><ItemTemplate><asp:Label ID="lblTableName" runat="server" Text='<%# Eval("TABLE_NAME") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Key 1" DataField="KEY1" />
            <asp:BoundField HeaderText="Key 2" DataField="KEY2" />
            <asp:TemplateField HeaderText="Details"><ItemTemplate>
                <div id="dvDetail" runat="server"><lw:UiDialog ID="ud" runat="server" Title="Details" TriggerType="Link" Text="Details" /></div>
                <div id="dvLink" runat="server"><asp:HiddenField ID="hidFile" runat="server" /><asp:Label ID="lblFile" runat="server" />
                    <asp:LinkButton ID="ibtnDownload" runat="server" Text="Download" CommandName="FILE" /></div>
                <asp:Label ID="lblError" runat="server" Visible="false" /><asp:LinkButton ID="ibtnError" runat="server" Text="Error" />
            </ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Date" DataField="DATE" DataFormatString="{0:yyyy-MM-dd}" />
        </Columns>
    </lw:BaseCustomGridView>
    <lw:BaseCustomPager ID="custPager" runat="server" />
</form>
</body>
</html>
