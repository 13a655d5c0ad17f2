<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Application.BaseClaimImportTrans" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Import Claim Transactions</title></head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:HiddenField ID="hidFilePath" runat="server" />
    <div id="divMainHeader" runat="server">
        <asp:Label ID="lblStep1" runat="server" Text="1. Download the template" /> <asp:Button ID="btnDownload" runat="server" Text="Download" /><br />
        <asp:Label ID="lblStep2" runat="server" Text="2. Fill in the claims" /><br />
        <asp:Label ID="lblStep3" runat="server" Text="3. Upload the file" /> <asp:FileUpload ID="txtUpload" runat="server" /> <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" /><br />
        <asp:Label ID="lblStep4" runat="server" Text="4. Import" /> <asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" />
    </div>
    <div id="divMainContent" runat="server">
        <div id="divPreview" runat="server"></div>
        <div id="divLog" runat="server"></div>
    </div>
    <div id="divMainFooter" runat="server"><asp:Label ID="lblErrorMsg" runat="server" ForeColor="Red" /></div>
</form>
</body>
</html>
