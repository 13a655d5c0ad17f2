<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveScheme" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript">
// The add-scheme box (Add and a refused Save register this call) is shown; Close posts back, which hides it again.
function PromptAddValue() {
  document.getElementById('divAddValue').style.display = '';
}
</script>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trCompany" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="Leave Scheme" DataField="CODE" />
<asp:TemplateColumn HeaderText="Description"><ItemTemplate><asp:TextBox ID="txtDesc" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<asp:Button ID="btnAddSchm1" runat="server" Text="Add" OnClick="btnAddSchm1_Click" />
<asp:Button ID="btnUpdSchm" runat="server" Text="Update" OnClick="btnUpdSchm_Click" />
<asp:Button ID="btnDelSchm" runat="server" Text="Delete" OnClick="btnDelSchm_Click" />
<div id="divAddValue" style="display:none">
<asp:Label ID="lblLvSchCode" runat="server" Text="Leave Scheme" />
<asp:TextBox ID="txtLvSchCode" runat="server" />
<asp:Label ID="lblDescription" runat="server" Text="Description" />
<asp:TextBox ID="txtLvSchmDesc" runat="server" />
<asp:Button ID="btnAddSchm" runat="server" Text="Save" OnClick="btnAddSchm_Click" />
<asp:Button ID="btnClose" runat="server" Text="Close" /></div>
<asp:GridView ID="GridView1" runat="server" OnRowDataBound="GridView1_RowDataBound" />
</form>
</body>
</html>
