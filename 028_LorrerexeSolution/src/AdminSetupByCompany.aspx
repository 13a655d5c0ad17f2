<%@ Page Language="C#" Inherits="Lorrerex.eSolution.AdminSetupByCompany" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:MultiView ID="mvAdminSetup" runat="server" />
<asp:View ID="vList" runat="server" />
<asp:GridView ID="gvAdminList" runat="server" />
<asp:Button ID="btnNew" runat="server" Text="New" OnClick="btnNew_Click" />
<asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:View ID="vInput" runat="server" />
<asp:Label ID="lblAdmEmp" runat="server" />
<asp:Label ID="lblCompany" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblDepartment" runat="server" />
<asp:DropDownList ID="ddlDepartment" runat="server" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEmpList" runat="server" OnSelectedIndexChanged="ddlEmpList_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblQuerySetup" runat="server" />
<asp:Label ID="lblSubQuery" runat="server" />
<asp:Label ID="lblHigh" runat="server" />
<asp:DropDownList ID="ddlSubQuery" runat="server" />
<asp:DropDownList ID="ddlSubQuery1" runat="server" />
<asp:TextBox ID="txtQuery" runat="server" />
<table><tr id="trUserAc" runat="server"><td></td></tr></table>
<asp:Label ID="lblUserAccount" runat="server" />
<asp:Label ID="lblMed" runat="server" />
<asp:DropDownList ID="ddlUserAccount" runat="server" />
<table><tr id="trAcsCompany" runat="server"><td></td></tr></table>
<asp:Label ID="lblAdminCompany" runat="server" />
<asp:Label ID="lblLow" runat="server" />
<asp:Repeater ID="rptCompanyList" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<asp:HiddenField ID="hidEmpNo" runat="server" />
<asp:HiddenField ID="hidCompanyCode" runat="server" />
<asp:HiddenField ID="hidSubQuery" runat="server" />
<asp:HiddenField ID="hidUserAccount" runat="server" />
</form>
</body>
</html>
