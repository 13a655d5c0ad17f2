<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseApprovalUpload" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Upload Flow</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblStep1" runat="server" Text="1. Download the template" /> <asp:Button ID="btnDownTemplate" runat="server" Text="Download" /><br />
    <asp:Label ID="lblStep2" runat="server" Text="2. Choose the flow" />
    <div><asp:Label ID="lblFlow" runat="server" Text="Flow" /> <asp:DropDownList ID="ddlFlowType" runat="server" /></div>
    <div id="trCategory" runat="server"><asp:Label ID="lblCategory" runat="server" Text="Category" /> <asp:DropDownList ID="ddlCategory" runat="server" /></div>
    <div id="trRange" runat="server"><asp:Label ID="lblRange" runat="server" Text="Range" /> <asp:DropDownList ID="ddlRange" runat="server" /></div>
    <asp:Label ID="lblStep3" runat="server" Text="3. Upload the file" /> <asp:FileUpload ID="fuUploads" runat="server" /> <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
    <div id="dvError" runat="server"></div>
    <asp:GridView ID="gvError" runat="server" AutoGenerateColumns="false"><Columns><asp:BoundField HeaderText="Employee No" DataField="EMP_NO" /><asp:BoundField HeaderText="Error" DataField="ERROR_MSG" /></Columns></asp:GridView>
</form>
</body>
</html>
