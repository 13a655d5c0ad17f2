<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.Claim.Web.Base.Application.BaseClaimImport" Title="Upload Excel" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
    <div id="divMainHeader" runat="server">
        <div id="tbUpload" runat="server">
            <div id="trEmp" runat="server"><asp:Label ID="lblEmployee" runat="server" Text="Employee" /> <asp:DropDownList ID="ddlEmployee" runat="server" /></div>
            <asp:Label ID="lblUpload" runat="server" Text="File" /> <asp:FileUpload ID="txtUpload" runat="server" />
            <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
        </div>
        <table id="tbImport" runat="server" visible="false"><tr><td><asp:Label ID="lblImport" runat="server" Text="Check the lines below, then import them." /> <asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" /></td></tr></table>
        <asp:HiddenField ID="hidFilePath" runat="server" />
    </div>
    <div id="divMainContent" runat="server">
        <div id="divPreview" runat="server" visible="false"><asp:Label ID="lblErrorMsg" runat="server" /></div>
    </div>
    <div id="divMainFooter" runat="server"></div>
</asp:Content>
