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
<table><tr><td><asp:Label ID="lblName" runat="server" Text="Name" /></td>
<td><asp:TextBox ID="txtName" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></td></tr>
<tr><td><asp:Label ID="lblDepartment" runat="server" Text="Department" /></td>
<td><asp:DropDownList ID="ddlDepartment" runat="server" /></td></tr>
<tr id="trOccup" runat="server"><td><asp:Label ID="lblOccupation" runat="server" Text="Occupation" /></td>
<td><asp:DropDownList ID="ddlOccupation" runat="server" /></td></tr>
<tr id="trHD" runat="server"><td><asp:Label ID="lblHiredDate" runat="server" Text="Hired Date" /></td>
<td><asp:DropDownList ID="ddlHDOperator" runat="server"><asp:ListItem Value="=" /><asp:ListItem Value="&gt;=" /><asp:ListItem Value="&lt;=" /></asp:DropDownList>
<lx:WebDateChooser ID="wdcHiredDate" runat="server" /></td></tr>
<tr id="trTD" runat="server"><td><asp:Label ID="lblTerminationDate" runat="server" Text="Termination Date" /></td>
<td><asp:DropDownList ID="ddlTDOperator" runat="server"><asp:ListItem Value="=" /><asp:ListItem Value="&gt;=" /><asp:ListItem Value="&lt;=" /></asp:DropDownList>
<lx:WebDateChooser ID="wdcTerminationDate" runat="server" /></td></tr>
<tr><td><asp:Label ID="lblAlias" runat="server" Text="Alias" /></td>
<td><asp:TextBox ID="txtAlias" runat="server" /></td></tr></table>
<asp:Label ID="lblTitle" runat="server" />
<asp:Repeater ID="rptEmpMain" runat="server">
<ItemTemplate><table><tr><td><asp:Image ID="imgEmpPhoto" runat="server" /></td>
<td><asp:Label ID="lblEmpNo" runat="server" Text='<%# Eval("EMP_NO") %>' /> <%# Eval("EMP_NAME") %>
<asp:DataList ID="dlistEmpDirectory" runat="server"><ItemTemplate><%# Eval("DESCR") %>: <%# Eval("EMP_INFO") %></ItemTemplate></asp:DataList></td></tr></table></ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
