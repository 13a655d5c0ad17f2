<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmpYearlyEnt" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<asp:DropDownList ID="ddlYear" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Button ID="btnExport" runat="server" OnClick="btnExport_Click" />
<div id="divAnchor" runat="server"></div>
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvEmpEnt" runat="server" OnRowCancelingEdit="gvEmpEnt_RowCancelingEdit" OnRowDataBound="gvEmpEnt_RowDataBound" OnRowEditing="gvEmpEnt_RowEditing" OnRowUpdating="gvEmpEnt_RowUpdating" />
<uc:Pager ID="custPager" runat="server" />
</form>
</body>
</html>
