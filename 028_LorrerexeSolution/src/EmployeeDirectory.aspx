<%@ Page Language="C#" Inherits="Lorrerex.eSolution.EmployeeDirectory" %>
<%@ Register TagPrefix="lwu" Namespace="Lorrerex.WebUtil" Assembly="054_LorrerexWebUtil" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="tblBody" runat="server"></table>
<lwu:TabControl ID="tabEmpDirectory" runat="server" />
<asp:Label ID="lblName" runat="server" />
<asp:TextBox ID="txtName" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:Label ID="lblDepartment" runat="server" />
<asp:DropDownList ID="ddlDepartment" runat="server" />
<table><tr id="trOccup" runat="server"><td></td></tr></table>
<asp:Label ID="lblOccupation" runat="server" />
<asp:DropDownList ID="ddlOccupation" runat="server" />
<table><tr id="trHD" runat="server"><td></td></tr></table>
<asp:Label ID="lblHiredDate" runat="server" />
<asp:DropDownList ID="ddlHDOperator" runat="server" />
<lx:WebDateChooser ID="wdcHiredDate" runat="server" />
<table><tr id="trTD" runat="server"><td></td></tr></table>
<asp:Label ID="lblTerminationDate" runat="server" />
<asp:DropDownList ID="ddlTDOperator" runat="server" />
<lx:WebDateChooser ID="wdcTerminationDate" runat="server" />
<asp:Label ID="lblAlias" runat="server" />
<asp:TextBox ID="txtAlias" runat="server" />
<asp:Label ID="lblTitle" runat="server" />
<asp:Repeater ID="rptEmpMain" runat="server">
<ItemTemplate><table><tr><td><asp:Image ID="imgEmpPhoto" runat="server" /></td>
<td><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /> <%# Eval("EMP_NAME") %>
<asp:DataList ID="dlistEmpDirectory" runat="server"><ItemTemplate><%# Eval("DESCR") %>: <%# Eval("EMP_INFO") %></ItemTemplate></asp:DataList></td></tr></table></ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
