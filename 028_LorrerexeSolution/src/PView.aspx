<%@ Page Language="C#" Inherits="Lorrerex.eSolution.PView" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="tblBody" runat="server"><tr><td><asp:Button ID="btnEncrypt" runat="server" Text="Encrypt" OnClick="btnEncrypt_OnClick" />
<asp:Button ID="btnEncryptPayslip" runat="server" Text="Encrypt Payslip" OnClick="btnEncryptPayslip_OnClick" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="GridView1" runat="server" OnRowDataBound="GridView1_RowDataBound" AllowPaging="true" PagerSettings-Visible="false">
<Columns>
<asp:TemplateField><ItemTemplate><input type="checkbox" id="chkSelect" runat="server" value='<%# Eval("Emp_No") %>' /></ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<uc:CustomPager ID="pager" runat="server" OnPageChanged="pager_PageChanged" />
<asp:FileUpload ID="fuFile" runat="server" />
<asp:HyperLink ID="valAttachment1" runat="server" />
<asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
<asp:CheckBox ID="chkAll" runat="server" OnCheckedChanged="chkAll_CheckedChanged" AutoPostBack="true" />
<asp:Button ID="btnSendEmailPwd" runat="server" Text="Email Password" OnClick="btnSendEmailPwd_Click" /></td></tr></table>
</form>
</body>
</html>
