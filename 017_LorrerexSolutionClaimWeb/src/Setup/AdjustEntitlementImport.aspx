<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseAdjustEntitlementImport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Adjust Entitlement Import</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="hidFilePath" runat="server" />
        <p><asp:Label ID="lblStep1" runat="server" Text="1. Download the template." /> <asp:Button ID="btnDownload" runat="server" Text="Download" /></p>
        <p><asp:Label ID="lblStep2" runat="server" Text="2. Fill in YEAR, EMP_NO, CLAIM_CODE and AMOUNT." /></p>
        <p><asp:Label ID="lblStep3" runat="server" Text="3. Upload the workbook (.xls)." /> <asp:FileUpload ID="txtUpload" runat="server" /> <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" /></p>
        <p><asp:Label ID="lblStep4" runat="server" Text="4. Check the preview and import." /> <asp:Button ID="btnImport" runat="server" Text="Import" Enabled="false" OnClick="btnImport_Click" /></p>
        <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
        <div id="divPreview" runat="server" visible="false"><asp:Label ID="lblErrorMsg" runat="server" /></div>
        <div id="divLog" runat="server" visible="false"></div>
    </form>
</body>
</html>
