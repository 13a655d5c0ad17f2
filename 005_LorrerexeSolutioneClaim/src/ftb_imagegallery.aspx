<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ftb_imagegallery" %>
<%@ Register TagPrefix="p975" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<p975:ImageGallery ID="ImageGallery1" runat="server" />
</form>
</body>
</html>
