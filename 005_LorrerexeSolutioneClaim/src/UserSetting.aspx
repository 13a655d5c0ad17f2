<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.UserSetting" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="User Setting" EnableViewState="false" />
<div id="divTop" runat="server">
Department <asp:DropDownList ID="ddlDepartment" runat="server" DataTextField="NAME" DataValueField="ID" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
Search <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Text="Emp No" Value="EMP_NO" /><asp:ListItem Text="Name" Value="EMP_NAME" /></asp:DropDownList>
<asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="Search" />
</div>
<asp:GridView ID="gvUserSetting" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="EMP_NO" OnRowCancelingEdit="gvUserSetting_RowCancelingEdit" OnRowDataBound="gvUserSetting_RowDataBound" OnRowDeleting="gvUserSetting_RowDeleting" OnRowEditing="gvUserSetting_RowEditing" OnRowUpdating="gvUserSetting_RowUpdating"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:HyperLinkField HeaderText="Emp No" DataTextField="EMP_NO" DataNavigateUrlFields="EMP_NO,EMP_NAME" DataNavigateUrlFormatString="UserSettingChild.aspx?empno={0}&amp;empname={1}" />
<asp:BoundField HeaderText="Name" DataField="EMP_NAME" ReadOnly="true" />
<asp:BoundField HeaderText="Department" DataField="DEPARTMENT_CODE" ReadOnly="true" />
<asp:TemplateField HeaderText="Benefit Scheme"><ItemTemplate><asp:Label ID="lblBenefitScheme" runat="server" Text='<%# Eval("BENEFIT_SCHEME") %>' /></ItemTemplate><EditItemTemplate> <asp:DropDownList ID="ddlBenefitScheme" runat="server" DataSource='<%# DtBen %>' DataTextField="NAME" DataValueField="ID" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="CustPagerPageChanged" />
</form>
</body>
</html>
