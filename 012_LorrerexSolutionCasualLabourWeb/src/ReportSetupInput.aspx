<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseReportSetupInput" %>
<%-- CasualLabour's Report Setup (049's root BaseReportSetup) adds and edits here. The root BaseReportSetupInput asks for
     the module's Reports.ReportSetup.FillDdlReport, which no module has; 049's Setup page lists the module's reports
     (its ReportAttribute classes) and saves the same CFG_REPORT row. --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblTitle" runat="server" Text="Report Setup" /><asp:HiddenField ID="hidId" runat="server" />
    <div><asp:Label ID="lblRole" runat="server" Text="Role" /> <asp:DropDownList ID="ddlRole" runat="server" /></div>
    <div><asp:Label ID="lblProfile" runat="server" Text="Profile" /> <asp:TextBox ID="txtProfile" runat="server" /></div>
    <div><asp:Label ID="lblFlow" runat="server" Text="Flow" /> <asp:DropDownList ID="ddlFlow" runat="server" /></div>
    <div><asp:Label ID="lblReport" runat="server" Text="Report" /> <asp:DropDownList ID="ddlReport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" /> <asp:Label ID="lblReportName" runat="server" Text="Name" /> <asp:TextBox ID="txtReportName" runat="server" /></div>
    <div><asp:Label ID="lblTemplate" runat="server" Text="Template" /> <asp:TextBox ID="txtTemplate" runat="server" /></div>
    <div><asp:Label ID="lblSql" runat="server" Text="SQL" /> <asp:TextBox ID="txtSql" runat="server" TextMode="MultiLine" /></div>
    <div id="trNameSpace" runat="server"><asp:Label ID="lblNameSpace" runat="server" Text="Name Space" /> <asp:TextBox ID="txtNameSpace" runat="server" /></div>
    <div><asp:Label ID="lblFilter" runat="server" Text="Filter" /> <asp:TextBox ID="txtFilter" runat="server" /></div>
    <div><asp:Label ID="lblFormat" runat="server" Text="Format" /> <asp:TextBox ID="txtFormat" runat="server" /></div>
    <div><asp:Label ID="lblCustomValue1" runat="server" Text="Custom 1" /> <asp:TextBox ID="txtCustomValue1" runat="server" /></div>
    <div><asp:Label ID="lblCustomValue2" runat="server" Text="Custom 2" /> <asp:TextBox ID="txtCustomValue2" runat="server" /></div>
    <div><asp:Label ID="lblCustomValue3" runat="server" Text="Custom 3" /> <asp:TextBox ID="txtCustomValue3" runat="server" /></div>
    <div><asp:Label ID="lblCustomValue4" runat="server" Text="Custom 4" /> <asp:TextBox ID="txtCustomValue4" runat="server" /></div>
    <div><asp:Label ID="lblCustomValue5" runat="server" Text="Custom 5" /> <asp:TextBox ID="txtCustomValue5" runat="server" /></div>
    <div><asp:Label ID="lblCustomValue6" runat="server" Text="Custom 6" /> <asp:TextBox ID="txtCustomValue6" runat="server" /></div>
    <div><asp:Label ID="lblSortNo" runat="server" Text="Sort No" /> <asp:TextBox ID="txtSortNo" runat="server" /></div>
    <div><asp:Label ID="lblStatus" runat="server" Text="Status" /> <asp:DropDownList ID="ddlStatus" runat="server"><asp:ListItem Value="1">Active</asp:ListItem><asp:ListItem Value="0">Inactive</asp:ListItem></asp:DropDownList></div>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /> <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</form>
</body>
</html>
