<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseImport" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Import</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <script type="text/javascript">
        function AlertEmptyTemplate() { alert('No template file is set for this import.'); }
        function SelectAllChild(id) {
            var all = document.getElementById(id), boxes = document.querySelectorAll('#<%= gvView.ClientID %> input.Select, #<%= gvView.ClientID %> .Select input');
            for (var i = 0; i < boxes.length; i++) boxes[i].checked = all.checked;
        }
    </script>
    <h3><asp:Label ID="lblTitle" runat="server" Text="Import" /></h3>
    <table id="tblHeader" runat="server">
        <tr><td><asp:Label ID="lblTemplate" runat="server" Text="Template" /></td>
            <td><asp:DropDownList ID="ddlTemplate" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTemplate_SelectedIndexChanged" /></td></tr>
    </table>
    <p><asp:Label ID="lblStep1" runat="server" Text="1. Download the template" /> <asp:Label ID="lblDownloadTempDesc" runat="server" />
        <asp:Button ID="btnDownload" runat="server" Text="Download" /></p>
    <p><asp:Label ID="lblStep2" runat="server" Text="2. Fill in the rows (.csv, no header line; or Sheet1 of an .xls/.xlsx, under a row of column names)" /></p>
    <p><asp:Label ID="lblStep3" runat="server" Text="3. Upload the file" /> <asp:FileUpload ID="fuUploads" runat="server" />
        <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" /></p>
    <asp:GridView ID="gvError" runat="server" AutoGenerateColumns="true" />
    <lw:BaseCustomGridView ID="gvView" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvView_RowDataBound" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</form>
</body>
</html>
