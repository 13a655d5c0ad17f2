<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.AdjustEntitlementUpload" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:HiddenField ID="hidFilePath" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<asp:Label ID="lblTitle" runat="server" />
<table id="tbUpload" runat="server"><tr><td>Excel file
<asp:FileUpload ID="txtUpload" runat="server" />
<asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" /></td></tr></table>
<table id="tbImport" runat="server" visible="false"><tr><td><asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td></tr></table>
<asp:Label ID="lblErrorMsg" runat="server" />
<div id="divPreview" runat="server"></div>
</form>
</body>
</html>
