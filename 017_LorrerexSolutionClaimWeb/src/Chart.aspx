<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.BaseChart" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Chart</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="header" runat="server">
            <div id="tbReport" runat="server" visible="false">
                <div id="trChart" runat="server"><asp:Label ID="lblChart" runat="server" Text="Chart" /> <asp:DropDownList ID="ddlChart" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlChart_SelectedIndexChanged" /></div>
                <div id="trGrouping" runat="server"><uc:DataFilter ID="dfMapping" runat="server" /></div>
                <div id="trDateRange" runat="server"><asp:Label ID="lblDateRange" runat="server" Text="Date" /> <c1:UiDatePicker ID="dpStartDate" runat="server" /> <asp:Label ID="lblTo" runat="server" Text="To" /> <c1:UiDatePicker ID="dpEndDate" runat="server" /></div>
                <asp:Button ID="btnView" runat="server" Text="View" OnClick="btnView_Click" />
                <asp:Button ID="btnPrint" runat="server" Text="Print" OnClientClick="window.print(); return false;" />
            </div>
            <asp:DropDownList ID="ddlClaimCode" runat="server" Visible="false" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimCode_OnSelectedIndexChanged" />
        </div>
        <div id="content" runat="server"><asp:Literal ID="litChart" runat="server" /></div>
        <div id="footer" runat="server"><asp:Literal ID="litScript" runat="server" /></div>
    </form>
</body>
</html>
