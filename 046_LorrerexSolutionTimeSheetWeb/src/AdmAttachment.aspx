<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.TimeSheet.Web.Base.BaseAttachment" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Attachment</title></head>
<body>
<form id="form1" runat="server">
<asp:HiddenField ID="hidEmpNo" runat="server" />
<asp:FileUpload ID="fuFile" runat="server" />
<asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
<asp:Label ID="lblAttachmentText" runat="server" Visible="false" />
<asp:LinkButton ID="lbtnViewAttachment" runat="server" Text="View" Visible="false" OnClick="lbtnViewAttachment_Click" />
<asp:LinkButton ID="lbtnClearAttachment" runat="server" Text="Clear" Visible="false" OnClick="lbtnClearAttachment_Click" />
<asp:Label ID="lblMessage" runat="server" Visible="false" />
</form>
</body>
</html>
