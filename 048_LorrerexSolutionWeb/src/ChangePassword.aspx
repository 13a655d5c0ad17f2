<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SolutionMaster.master" Inherits="Lorrerex.Solution.Web.Base.BaseChangePassword" Title="Change Password" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="body" runat="server">
    <p><asp:Literal ID="litMsg1" runat="server" /></p>
    <p><asp:Label ID="lblMsg2" runat="server" Visible="false" /></p>
    <p><asp:Label ID="lblMsg3" runat="server" Visible="false" /></p>
    <asp:CheckBox ID="chkResetAdminPwd" runat="server" Text="Reset admin password" Visible="false" AutoPostBack="true" OnCheckedChanged="chkResetAdminPwd_Changed" />
    <div id="trGrouping" runat="server"><uc:DataFilter ID="ddlGrouping" runat="server" EmpDefaultEmpty="false" /></div>
    <div id="trPwdType" runat="server" visible="false">Password Type <asp:DropDownList ID="ddlPwdType" runat="server">
        <asp:ListItem Value="Primary">Login</asp:ListItem><asp:ListItem Value="Secondary">Payslip</asp:ListItem></asp:DropDownList></div>
    <div id="trOldPwd" runat="server">Old Password <input type="password" id="txtOldPwd" runat="server" /></div>
    <div id="trNewPwd" runat="server">New Password <input type="password" id="txtNewPwd" runat="server" /></div>
    <div id="trConfirmPwd" runat="server">Confirm Password <input type="password" id="txtConfirmPwd" runat="server" /></div>
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <p><asp:Label ID="lblResultMsg" runat="server" /></p>
</asp:Content>
