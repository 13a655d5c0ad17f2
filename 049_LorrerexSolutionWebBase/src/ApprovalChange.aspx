<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseApprovalChange" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Flow</title></head>
<body>
<form id="form1" runat="server">
    <div id="dvMain" runat="server">
        <asp:Label ID="lblModule" runat="server" /><br />
        <asp:Label ID="lblFrom" runat="server" Text="From" /> <asp:Label ID="lblFromSup" runat="server" Text="Supervisor" /> <asp:TextBox ID="txtFromSup" runat="server" /><br />
        <asp:Label ID="lblTo" runat="server" Text="To" /> <asp:Label ID="lblToSup" runat="server" Text="Supervisor" /> <asp:TextBox ID="txtToSup" runat="server" /><br />
        <asp:Label ID="lblFlowType" runat="server" Text="Flow" /> <asp:DropDownList ID="ddlFlow" runat="server" /><br />
        <div id="tblCategory" runat="server" visible="false"><asp:Label ID="lblCategory" runat="server" Text="Category" /> <asp:DropDownList ID="ddlCategory" runat="server" /></div>
        <asp:Label ID="lblFilter1" runat="server" /> <asp:HiddenField ID="hidFilter1" runat="server" /><asp:DropDownList ID="ddlFilter1" runat="server" /><br />
        <asp:Label ID="lblRole" runat="server" Text="Roles" /> <asp:CheckBoxList ID="chkRole" runat="server" RepeatDirection="Horizontal" />
        <asp:CheckBox ID="chkIncludeTransFlow" runat="server" Text="Include transactions in progress" />
        <asp:CheckBox ID="chkRawChangeFlow" runat="server" Text="Change the stored flow as it is" /><br />
        <asp:Label ID="lblEmps" runat="server" Text="Employees" /> <asp:TextBox ID="txtEmps" runat="server" TextMode="MultiLine" /><br />
        <asp:Button ID="btnChange" runat="server" Text="Change" OnClick="btnChange_Click" />
    </div>
    <div id="dvError" runat="server"></div>
</form>
</body>
</html>
