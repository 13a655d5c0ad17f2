<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveRemarkSettings" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:GridView ID="clGridView" runat="server" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowCommand="clGridView_RowCommand" OnRowDataBound="clGridView_RowDataBound" OnRowDeleting="clGridView_RowDeleting" OnRowEditing="clGridView_RowEditing" OnRowUpdating="clGridView_RowUpdating" AutoGenerateColumns="false"><Columns>
<asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
<asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" Text='<%# Eval("APY_MSG") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("APY_MSG") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Remarks"><ItemTemplate><asp:Label ID="lblRemarks" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtRemarks" runat="server" Text='<%# Eval("DESC") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="ID"><ItemTemplate><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Label ID="lblErrorMsg" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
</form>
</body>
</html>
