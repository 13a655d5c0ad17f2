<%@ Page Language="C#" Inherits="Lorrerex.eSolution.EmpGroupSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr><td id="trCompany" runat="server"></td></tr></table>
<asp:Label ID="lblCompany" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblDepartment" runat="server" />
<asp:DropDownList ID="ddlDepartment" runat="server" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblEmployeeGroup" runat="server" />
<asp:CustomValidator ID="cvEmployeeGroup" runat="server" OnServerValidate="cvEmployeeGroup_ServerValidate" />
<asp:DropDownList ID="ddlEmployeeGroup" runat="server" OnSelectedIndexChanged="ddlEmployeeGroup_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtEmployeeGroup" runat="server" />
<asp:Label ID="lblDepartmentHeader1" runat="server" />
<asp:Label ID="lblSelectEmployeeHeader1" runat="server" />
<asp:DataList ID="dlistDepartmentDetail" runat="server" />
<asp:DataList ID="dlistEmployeeDetail" runat="server" />
<asp:Button ID="btnAddMember" runat="server" Text="AddMember" OnClick="btnAddMember_Click" />
<asp:Button ID="btnRemoveMember" runat="server" Text="RemoveMember" OnClick="btnRemoveMember_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<asp:Button ID="btnNewGroup" runat="server" Text="NewGroup" OnClick="btnNewGroup_Click" />
<asp:Button ID="btnDeleteGroup" runat="server" Text="DeleteGroup" OnClick="btnDeleteGroup_Click" />
<asp:Button ID="btnSaveGroup" runat="server" Text="SaveGroup" OnClick="btnSaveGroup_Click" />
</form>
</body>
</html>
