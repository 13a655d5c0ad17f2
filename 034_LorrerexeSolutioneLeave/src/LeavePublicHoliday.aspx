<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeavePublicHoliday" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript">
// The add-holiday box (Add and a refused Save register this call) is shown; Close posts back, which hides it again.
function PromptAddValue() {
  document.getElementById('divAddValue').style.display = '';
}
</script>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblPeriod" runat="server" Text="Period" />
<asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblDate" runat="server" />
<asp:Label ID="Label1" runat="server" Text="State" />
<asp:DropDownList ID="ddlState" runat="server" OnSelectedIndexChanged="ddlState_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblTab0" runat="server" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false"><Columns>
<asp:TemplateField HeaderText="Select"><ItemTemplate><input type="checkbox" id="chkSelect" runat="server" value='<%# Eval("DATE") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField HeaderText="Date" DataField="DATE" />
<asp:BoundField HeaderText="Description" DataField="DESC" />
</Columns></asp:GridView>
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDelHldy" runat="server" Text="Delete" OnClick="btnDelHldy_Click" />
<div id="divAddValue" style="display:none">
<asp:Label ID="lblLvSchCode" runat="server" Text="Date" />
<lx:WebDateChooser ID="wdcDate" runat="server" />
<asp:Label ID="lblDescription" runat="server" Text="Description" />
<asp:TextBox ID="txtDescription" runat="server" />
<asp:Button ID="btnAddHldy" runat="server" Text="Save" OnClick="btnAddHldy_Click" />
<asp:Button ID="btnClose" runat="server" Text="Close" /></div>
</form>
</body>
</html>
