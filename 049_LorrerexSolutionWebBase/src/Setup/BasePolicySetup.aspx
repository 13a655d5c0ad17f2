<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.Web.Base.Setup.BasePolicySetup" Title="Policy Setup" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
    <div id="trMapCode" runat="server"><asp:Label ID="lblMapCode" runat="server" />
        <asp:DropDownList ID="ddlMapCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMapCode_SelectedIndexChanged" /></div>
    <div><asp:Label ID="lblCode" runat="server" Text="Code" /> <asp:TextBox ID="txtCode" runat="server" /></div>
    <div><asp:Label ID="lblDesc" runat="server" Text="Description" /> <asp:TextBox ID="txtDesc" runat="server" /></div>
    <div>Policy <asp:TextBox ID="txtPolicy" runat="server" TextMode="MultiLine" Rows="10" Columns="80" /></div>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:HiddenField ID="hidId" runat="server" /><asp:HiddenField ID="hidMapCode" runat="server" />
    <asp:HiddenField ID="hidMapCategory" runat="server" /><asp:HiddenField ID="hidMapText" runat="server" />
</asp:Content>
