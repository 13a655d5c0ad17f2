<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmpCcSetup2.aspx.cs" Inherits="Lorrerex.eSolution.eLeave.EmpCcSetup2" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Panel ID="pnlBlockUI" runat="server" />
<asp:Label ID="Label2" runat="server" />
<table><tr id="trEmployee" runat="server" visible="false"><td><asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trCompany" runat="server" visible="false"><td><asp:Label ID="lblDatabase" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:Label ID="lblCC" runat="server" Text="CC" />
<asp:DropDownList ID="ddlCC" runat="server" />
<asp:TextBox ID="txtCC" runat="server" />
<table><tr id="trLeaveCode" runat="server" visible="false"><td><asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" /></td></tr></table>
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Label ID="lblEmpInfo" runat="server" />
<asp:GridView ID="gvEmpCcGrp" runat="server" OnRowDataBound="gvEmpCcGrp_RowDataBound" AutoGenerateColumns="false"><Columns>
<asp:TemplateField><ItemTemplate><asp:ImageButton ID="btnDelete" runat="server" ImageUrl="~/img/clear.gif" AlternateText="Delete" ToolTip="Delete" OnClick="btnDelete_Click" /><asp:HiddenField ID="hidId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="CC List"><ItemTemplate><asp:Label ID="lblShow" runat="server" /><asp:HiddenField ID="hidEmpNo" runat="server" Value='<%# Eval("LINKNO") %>' /><asp:HiddenField ID="hidEmpName" runat="server" Value='<%# Eval("EMP_NAME") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Company"><ItemTemplate><asp:Label ID="lblComp" runat="server" Text='<%# Eval("LINKCOM") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="LEAVE_CODE" HeaderText="Leave Code" />
<asp:TemplateField HeaderText="Apply"><ItemTemplate><asp:CheckBox ID="chkApply" runat="server" /><asp:HiddenField ID="hidApply" runat="server" Value='<%# Eval("APPLY") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Approve"><ItemTemplate><asp:CheckBox ID="chkApprove" runat="server" /><asp:HiddenField ID="hidApprove" runat="server" Value='<%# Eval("APPROVE") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Termination Date"><ItemTemplate><asp:Label ID="lblTerminationDate" runat="server" Text='<%# Eval("TERMINATION_DATE") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<div id="divShowResignStaff" runat="server"><asp:Label ID="lblShowResignStaff" runat="server" Text="Show Resigned Staff" />
<asp:RadioButtonList ID="rblShowResign" runat="server" OnSelectedIndexChanged="rblShowResign_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="Y" Text="Yes" /><asp:ListItem Value="N" Text="No" Selected="True" /></asp:RadioButtonList></div>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnPreview" runat="server" Text="Preview" Visible="false" OnClick="btnPreview_Click" />
<asp:DataGrid ID="grdCcSetup" runat="server" />
</form>
</body>
</html>
