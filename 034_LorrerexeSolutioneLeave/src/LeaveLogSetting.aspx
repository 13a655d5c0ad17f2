<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveLogSetting" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trCutOffDay" runat="server"><td></td></tr></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="txtId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Status"><ItemTemplate><asp:DropDownList ID="ddlStatus" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="-0">Pending</asp:ListItem><asp:ListItem Value="-1">Recommended</asp:ListItem><asp:ListItem Value="-2">Verified</asp:ListItem><asp:ListItem Value="-3">Endorsed</asp:ListItem><asp:ListItem Value="-4">Finalized</asp:ListItem><asp:ListItem Value="Y-0">Approved</asp:ListItem><asp:ListItem Value="Y-*-">Approved, cancelled by the employee</asp:ListItem></asp:DropDownList><asp:HiddenField ID="txtStatus" runat="server" Value='<%# Eval("STATUS") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Action"><ItemTemplate><asp:DropDownList ID="ddlAction" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="0">Reject</asp:ListItem><asp:ListItem Value="1">Approve</asp:ListItem><asp:ListItem Value="2">Administrator approve</asp:ListItem><asp:ListItem Value="3">Cancel</asp:ListItem></asp:DropDownList><asp:HiddenField ID="txtAction" runat="server" Value='<%# Eval("ACTION") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Log"><ItemTemplate><asp:DropDownList ID="ddLog" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="1">Yes</asp:ListItem><asp:ListItem Value="0">No</asp:ListItem></asp:DropDownList><asp:HiddenField ID="txtLog" runat="server" Value='<%# Eval("LOG") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Approver Level"><ItemTemplate><asp:DropDownList ID="ddlApp" runat="server"><asp:ListItem Value=""></asp:ListItem><asp:ListItem Value="-">Any</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5">5</asp:ListItem></asp:DropDownList><asp:HiddenField ID="txtApp" runat="server" Value='<%# Eval("APPROVER_LEVEL") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<asp:Label ID="Label1" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDel" runat="server" Text="Del" OnClick="btnDel_Click" />
</form>
</body>
</html>
