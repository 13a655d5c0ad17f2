<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.UserSetting" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlDepartment" runat="server" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:DropDownList ID="ddlSearch" runat="server" />
<asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
<asp:GridView ID="gvUserSetting" runat="server" OnRowCancelingEdit="gvUserSetting_RowCancelingEdit" OnRowDataBound="gvUserSetting_RowDataBound" OnRowDeleting="gvUserSetting_RowDeleting" OnRowEditing="gvUserSetting_RowEditing" OnRowUpdating="gvUserSetting_RowUpdating" />
<uc:Pager ID="custPager" runat="server" />
</form>
</body>
</html>
