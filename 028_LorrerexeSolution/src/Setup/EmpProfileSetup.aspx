<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.EmpProfileSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<input type="hidden" id="keyID" runat="server" />
<input type="text" id="txtSNo" runat="server" />
<input type="text" id="txtSName" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<lx:CustomGridView ID="clGridView" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnRowDataBound="clGridView_RowDataBound" OnRowCommand="clGridView_RowCommand" OnPageIndexChanging="clGridView_PageIndexChanging" OnRowDeleting="clGridView_RowDeleting"><Columns>
<asp:HyperLinkField DataTextField="EMP_NO" HeaderText="Emp No" DataNavigateUrlFields="ID" DataNavigateUrlFormatString="EmpProfileEdit.aspx?id={0}" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="Delete" CommandArgument='<%# Eval("ID") %>' /> <asp:LinkButton ID="lbtnSalarySetup" runat="server" Text="Salary Setup" CommandName="SalarySetup" CommandArgument='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateField>
</Columns></lx:CustomGridView>
</form>
</body>
</html>
