<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseLogLocation" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Location Log</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <uc:DataFilter ID="ddlGrouping" runat="server" />
    <asp:Label ID="lblDateRange" runat="server" Text="Date" /> <lw:UiDatePicker ID="txtStartDate" runat="server" /> - <lw:UiDatePicker ID="txtEndDate" runat="server" />
    <asp:Label ID="lblUserId" runat="server" Text="Administrator" /> <asp:CheckBox ID="chkAdmin" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
    <lw:BaseCustomGridView ID="gvLocationLog" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundField HeaderText="Date" DataField="DATE" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:BoundField HeaderText="Time" DataField="TIME" />
            <asp:BoundField HeaderText="User Id" DataField="USER_ID" />
            <asp:BoundField HeaderText="Emp No" DataField="EMP_NO" />
            <asp:BoundField HeaderText="Location" DataField="LOCATION" />
            <asp:BoundField HeaderText="Action" DataField="ACTION" />
            <asp:BoundField HeaderText="Result" DataField="RESULT" />
            <asp:BoundField HeaderText="IP" DataField="IP" />
        </Columns>
    </lw:BaseCustomGridView>
    <lw:BaseCustomPager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
