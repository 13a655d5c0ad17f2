<%@ Page Language="C#" Inherits="Lorrerex.eSolution.AdminSetupByCompany" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:MultiView ID="mvAdminSetup" runat="server" ActiveViewIndex="0">
<asp:View ID="vList" runat="server">
<asp:GridView ID="gvAdminList" runat="server" AutoGenerateColumns="false"><Columns>
<asp:TemplateField><HeaderTemplate><asp:CheckBox ID="chkSelectAll" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelectAll_CheckedChanged" /></HeaderTemplate><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelect_CheckedChanged" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Name" DataField="EMP_NAME" />
<asp:TemplateField HeaderText="Query"><ItemTemplate><asp:Label ID="lblSubQuery" runat="server" Text='<%# Eval("MEMO") %>' /><asp:Label ID="valSubQuery" runat="server" Text='<%# Eval("MEMO") %>' Visible="false" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Companies"><ItemTemplate><asp:Label ID="lblCompanyCode" runat="server" Text='<%# Eval("VALUE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="User Account"><ItemTemplate><asp:Label ID="lblUserAccount" runat="server" Text='<%# Eval("DESCR") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Button ID="btnNew" runat="server" Text="New" OnClick="btnNew_Click" />
<asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</asp:View>
<asp:View ID="vInput" runat="server">
<asp:Label ID="lblAdmEmp" runat="server" Text="Administrator" />
<table><tr><td><asp:Label ID="lblCompany" runat="server" Text="Company" /></td>
<td><asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr>
<tr><td><asp:Label ID="lblDepartment" runat="server" Text="Department" /></td>
<td><asp:DropDownList ID="ddlDepartment" runat="server" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" /></td></tr>
<tr><td><asp:Label ID="lblEmployee" runat="server" Text="Employee" /></td>
<td><asp:DropDownList ID="ddlEmpList" runat="server" OnSelectedIndexChanged="ddlEmpList_SelectedIndexChanged" AutoPostBack="true" /></td></tr>
<tr><td><asp:Label ID="lblQuerySetup" runat="server" Text="Query Setup" /></td><td></td></tr>
<tr><td><asp:Label ID="lblSubQuery" runat="server" Text="Query" /><asp:Label ID="lblHigh" runat="server" /></td>
<td><asp:DropDownList ID="ddlSubQuery" runat="server" /><asp:DropDownList ID="ddlSubQuery1" runat="server" style="display:none" />
<asp:TextBox ID="txtQuery" runat="server" ToolTip="Query" /></td></tr>
<tr id="trUserAc" runat="server"><td><asp:Label ID="lblUserAccount" runat="server" Text="User Account" /><asp:Label ID="lblMed" runat="server" /></td>
<td><asp:DropDownList ID="ddlUserAccount" runat="server" /></td></tr>
<tr id="trAcsCompany" runat="server"><td><asp:Label ID="lblAdminCompany" runat="server" Text="Companies" /><asp:Label ID="lblLow" runat="server" /></td>
<td><asp:Repeater ID="rptCompanyList" runat="server"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:Label ID="valComCode" runat="server" Text='<%# Eval("CODE") %>' /> <%# Eval("DESC") %><br /></ItemTemplate></asp:Repeater></td></tr></table>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</asp:View>
</asp:MultiView>
<asp:HiddenField ID="hidEmpNo" runat="server" />
<asp:HiddenField ID="hidCompanyCode" runat="server" />
<asp:HiddenField ID="hidSubQuery" runat="server" />
<asp:HiddenField ID="hidUserAccount" runat="server" />
</form>
</body>
</html>
