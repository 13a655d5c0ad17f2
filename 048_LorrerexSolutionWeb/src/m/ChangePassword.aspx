<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/m/Flatty.Master" Inherits="Lorrerex.Solution.Web.m.ChangePassword" Title="Change Password" %>
<asp:Content ContentPlaceHolderID="MainContentPlaceHolder" runat="server">
    <p><asp:Label ID="lblMsg1" runat="server" /></p>
    <p><asp:Label ID="lblMsg2" runat="server" Visible="false" /></p>
    <p><asp:Label ID="lblMsg3" runat="server" Visible="false" /></p>
    <table>
        <tr id="trEmployee" runat="server" visible="false"><td><asp:Label ID="lblEmpNo" runat="server" Text="Emp No" /></td>
            <td><asp:DropDownList ID="cboEmployee" runat="server" /><asp:TextBox ID="txtEmployee" runat="server" Visible="false" /></td></tr>
        <tr id="trPwdType" runat="server" visible="false"><td><asp:Label ID="lblPwdType" runat="server" Text="Password Type" /></td>
            <td><asp:DropDownList ID="ddlPwdType" runat="server"><asp:ListItem Value="Primary">Login</asp:ListItem><asp:ListItem Value="Secondary">Payslip</asp:ListItem></asp:DropDownList></td></tr>
        <tr id="trOldPwd" runat="server"><td><asp:Label ID="lblOldPwd" runat="server" Text="Old Password" /></td><td><input type="password" id="txtOldPwd" runat="server" /></td></tr>
        <tr id="trNewPwd" runat="server"><td><asp:Label ID="lblNewPwd" runat="server" Text="New Password" /></td><td><input type="password" id="txtNewPwd" runat="server" /></td></tr>
        <tr id="trConfirmPwd" runat="server"><td><asp:Label ID="lblConfirmPwd" runat="server" Text="Confirm Password" /></td><td><input type="password" id="txtConfirmPwd" runat="server" /></td></tr>
    </table>
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <p><asp:Label ID="lblResultMsg" runat="server" /></p>
</asp:Content>
