<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Tool.EmployeeSearch" %>
<%-- The class of S_EmployeeSearch.aspx.cs, served as Tool/EmployeeSearch.aspx, which 031's EmpPopUpSearch opens. --%>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<div style="display:none"><asp:Literal ID="litCode" runat="server" />
<asp:Literal ID="litValue" runat="server" /></div>
<asp:Label ID="Label1" runat="server" Text="Emp No" />
<asp:TextBox ID="txtEmpNo" runat="server" />
<asp:Label ID="Label3" runat="server" Text="IC No" />
<asp:TextBox ID="txtICNo" runat="server" />
<asp:Literal ID="litRptParam" runat="server" />
<asp:Label ID="Label2" runat="server" Text="Name" />
<asp:TextBox ID="txtFirstName" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<input type="button" id="btnClose" runat="server" value="Close" onclick="window.close();" />
<table><tr id="trAdvancedSearch" runat="server" visible="false"><td><asp:Label ID="lblFilterBy" runat="server" Text="Filter By" />
<asp:DropDownList ID="ddlFilterBy" runat="server" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlFilter" runat="server" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:DataGrid ID="grdEmployees" runat="server" AutoGenerateColumns="false" DataKeyField="EMP_NO" AllowPaging="true" OnItemDataBound="grdEmployees_ItemDataBound" OnPageIndexChanged="grdEmployees_PageIndexChanged" OnSortCommand="grdEmployees_SortCommand"><Columns>
<asp:BoundColumn DataField="EMP_NO" HeaderText="Emp No" />
<asp:TemplateColumn HeaderText="Name"><ItemTemplate><asp:LinkButton ID="lnkFullName" runat="server" CommandName="Click" Text='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="NEW_IC" HeaderText="IC No" />
<asp:BoundColumn DataField="DEPARTMENT_CODE" HeaderText="Department" />
<asp:BoundColumn DataField="EMP_ALIAS" HeaderText="Alias" Visible="false" />
</Columns></asp:DataGrid>
</form>
</body>
</html>
