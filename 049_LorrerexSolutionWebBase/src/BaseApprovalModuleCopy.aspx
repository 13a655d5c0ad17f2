<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.Web.Base.BaseApprovalModuleCopy" Title="Copy Approval Flow" %>
<%@ Register TagPrefix="lw" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
    <div><asp:Label ID="lblEmp" runat="server" Text="Copy the approval flow of" /> <asp:TextBox ID="txtEmpNo" runat="server" /> <asp:Label ID="valEmpNo" runat="server" />
        <asp:Button ID="btnCopyFlow" runat="server" Text="Copy" OnClick="btnCopyFlow_Click" /></div>
    <div><asp:Label ID="lblSearchEmp" runat="server" Text="Search" /> <asp:TextBox ID="txtSearchEmp" runat="server" /></div>
    <lw:CustomGridView ID="gvEmp" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
            <asp:BoundField DataField="WORKGROUP" HeaderText="Work Group" />
        </Columns>
    </lw:CustomGridView>
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
