<%@ Page Language="C#" Inherits="Lorrerex.eSolution.EmpGroupSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr><td id="trCompany" runat="server"><asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:Label ID="lblDepartment" runat="server" Text="Department" />
<asp:DropDownList ID="ddlDepartment" runat="server" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblEmployeeGroup" runat="server" Text="Employee Group" />
<asp:CustomValidator ID="cvEmployeeGroup" runat="server" OnServerValidate="cvEmployeeGroup_ServerValidate" />
<asp:DropDownList ID="ddlEmployeeGroup" runat="server" OnSelectedIndexChanged="ddlEmployeeGroup_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtEmployeeGroup" runat="server" Visible="false" />
<asp:Label ID="lblDepartmentHeader1" runat="server" />
<asp:Label ID="lblSelectEmployeeHeader1" runat="server" />
<asp:DataList ID="dlistDepartmentDetail" runat="server">
<HeaderTemplate><asp:CheckBox ID="chkCheckAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkCheckAll_CheckedChanged" /> Emp No / Name / Department / Position</HeaderTemplate>
<ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidEmpNo" runat="server" Value='<%# Eval("EMP_NO") %>' /><%# Eval("EMP_NO") %>
<asp:Label ID="valEmpName" runat="server" Text='<%# Eval("EMP_NAME") %>' />
<asp:Label ID="valDepartment" runat="server" Text='<%# Eval("DEPARTMENT_CODE") %>' />
<asp:Label ID="valPosition" runat="server" Text='<%# Eval("OCCUPATION_CODE") %>' /></ItemTemplate>
</asp:DataList>
<asp:DataList ID="dlistEmployeeDetail" runat="server">
<HeaderTemplate><asp:CheckBox ID="chkCheckAllEmp" runat="server" AutoPostBack="true" OnCheckedChanged="chkCheckAllEmp_CheckedChanged" /> Emp No / Name / Department / Position</HeaderTemplate>
<ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="hidEmpNo" runat="server" Value='<%# Eval("EMP_NO") %>' /><%# Eval("EMP_NO") %>
<asp:Label ID="valEmpName" runat="server" Text='<%# Eval("EMP_NAME") %>' />
<asp:Label ID="valDepartment" runat="server" Text='<%# Eval("DEPARTMENT_CODE") %>' />
<asp:Label ID="valPosition" runat="server" Text='<%# Eval("OCCUPATION_CODE") %>' /></ItemTemplate>
</asp:DataList>
<asp:Button ID="btnAddMember" runat="server" Text="Add Member" OnClick="btnAddMember_Click" />
<asp:Button ID="btnRemoveMember" runat="server" Text="Remove Member" OnClick="btnRemoveMember_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<asp:Button ID="btnNewGroup" runat="server" Text="New Group" OnClick="btnNewGroup_Click" />
<asp:Button ID="btnDeleteGroup" runat="server" Text="Delete Group" OnClick="btnDeleteGroup_Click" />
<asp:Button ID="btnSaveGroup" runat="server" Text="Save Group" OnClick="btnSaveGroup_Click" />
</form>
</body>
</html>
