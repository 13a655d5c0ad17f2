<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseApprovalCopy" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Copy Flow</title></head>
<body>
<form id="form1" runat="server">
    <table><tr><td>
        <asp:Label ID="lblFrom" runat="server" Text="From" />
        <div><asp:Label ID="lblFromModule" runat="server" Text="Module" /> <asp:DropDownList ID="ddlFromModule" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFromModule_SelectedIndexChanged" /></div>
        <div id="trFromFlow" runat="server"><asp:Label ID="lblFromFlow" runat="server" Text="Flow" /> <asp:DropDownList ID="ddlFromFlow" runat="server" /></div>
        <div id="trFromCategory" runat="server"><asp:Label ID="lblFromCategory" runat="server" Text="Category" /> <asp:DropDownList ID="ddlFromCategory" runat="server" /></div>
        <div id="trFromRange" runat="server"><asp:DropDownList ID="ddlFromRange" runat="server" /></div>
        <div><asp:Label ID="lblFromFilter" runat="server" /> <asp:HiddenField ID="hidFromFilter" runat="server" /><asp:DropDownList ID="ddlFromFilter" runat="server" /></div>
    </td><td>
        <asp:Label ID="lblTo" runat="server" Text="To" />
        <div><asp:Label ID="lblToModule" runat="server" Text="Module" /> <asp:DropDownList ID="ddlToModule" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlToModule_SelectedIndexChanged" /></div>
        <div id="trToFlow" runat="server"><asp:Label ID="lblToFlow" runat="server" Text="Flow" /> <asp:DropDownList ID="ddlToFlow" runat="server" /></div>
        <div id="trToCategory" runat="server"><asp:Label ID="lblToCategory" runat="server" Text="Category" /> <asp:DropDownList ID="ddlToCategory" runat="server" /></div>
        <div id="trToRange" runat="server"><asp:DropDownList ID="ddlToRange" runat="server" /></div>
    </td></tr></table>
    <asp:CheckBox ID="chkCopyStandIn" runat="server" Text="Copy stand-in" /> <asp:CheckBox ID="chkOverrideFlow" runat="server" Text="Override existing flow" />
    <asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
    <div id="dvError" runat="server"></div>
</form>
</body>
</html>
