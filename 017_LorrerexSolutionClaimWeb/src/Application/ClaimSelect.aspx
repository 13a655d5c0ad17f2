<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Application.ClaimSelect" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Solution.Claim.Web.Controls" Assembly="Lorrerex.Solution.Claim.Web" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Claim</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainHeader" runat="server"></div>
        <c0:EntryNavigation ID="ucEntryNavigation" runat="server" />
        <asp:Label ID="lblTransNo" runat="server" />
        <%-- The employee: shown (trEmpNo) for an employee and once an entry officer has picked one (trEmp, hidden until the
             page shows it to admin, hr and entry). --%>
        <table><tr id="trEmpNo" runat="server"><td>Employee</td><td><asp:Label ID="lblEmpNo" runat="server" />
            <asp:ImageButton ID="btnSearch" runat="server" ImageUrl="~/Images/magnify.gif" AlternateText="Change employee" ToolTip="Change employee" OnClick="btnSearch_Click" /></td></tr>
        <tr id="trEmp" runat="server" visible="false"><td>Employee</td><td><asp:DropDownList ID="ddlEmployee" runat="server" />
            <asp:Button ID="btnSelect" runat="server" Text="Select" OnClick="btnSelect_Click" /></td></tr></table>
        <asp:Label ID="lblClaimCode" runat="server" Text="Claim" AssociatedControlID="ddlClaimCode" />
        <asp:DropDownList ID="ddlClaimCode" runat="server" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" AutoPostBack="true" />
        <div id="divMainContent" runat="server"></div>
        <div id="divMainFooter" runat="server"></div>
    </form>
</body>
</html>
