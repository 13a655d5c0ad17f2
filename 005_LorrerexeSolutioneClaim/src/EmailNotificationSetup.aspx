<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailNotificationSetup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<asp:GridView ID="gvApprover" runat="server" AllowPaging="true" PagerSettings-Visible="false" AutoGenerateColumns="false" DataKeyNames="ID,APPROVER_CODE,EMP_NO" OnRowEditing="gvApprover_RowEditing" OnRowDataBound="gvApprover_RowDataBound" OnRowUpdating="gvApprover_RowUpdating" OnRowCancelingEdit="gvApprover_RowCancelingEdit"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:BoundField HeaderText="Approver" DataField="EMP_APPROVER_CODE" ReadOnly="true" />
<asp:TemplateField HeaderText="E-mail Alert"><ItemTemplate><asp:Label ID="lblEmailAlert" runat="server" Text='<%# Eval("EMAIL_ALERT") %>' /></ItemTemplate><EditItemTemplate> <asp:CheckBox ID="chkEmailAlert" runat="server" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
