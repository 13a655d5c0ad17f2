<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeavePromote" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<table><tr id="trEmpSearch" runat="server"><td></td></tr></table>
<asp:Label ID="Label2" runat="server" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnEmpList" runat="server" Text="Emp List" OnClick="btnEmpList_Click" />
<asp:Label ID="lblEmpName" runat="server" />
<asp:DropDownList ID="ddlEmpLvSchm" runat="server" />
<asp:GridView ID="clGridView" runat="server" OnRowDeleting="clGridView_RowDeleting" OnRowDataBound="clGridView_RowDataBound" AutoGenerateColumns="false"><Columns>
<asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" Text="Delete" /><asp:HiddenField ID="hfId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Leave Scheme"><ItemTemplate><asp:DropDownList ID="ddlLvSchm" runat="server" /><asp:HiddenField ID="hfLvSchm" runat="server" Value='<%# Eval("LEAVE_SCHEME") %>' /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Effective Date"><ItemTemplate><lx:WebDateChooser ID="wdcEffDate" runat="server" /><asp:HiddenField ID="hfEffDate" runat="server" Value='<%# Eval("EFFECTIVE_DATE") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Label ID="Label1" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:HiddenField ID="hidEmpName" runat="server" />
<asp:HiddenField ID="hidCompany" runat="server" />
<asp:HiddenField ID="hidHireDate" runat="server" />
<asp:HiddenField ID="hidCurLeaveSchm" runat="server" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Panel ID="pnlEmpSearch" runat="server" />
<asp:Label ID="lblSerachTitle1" runat="server" />
<div id="ifrmEmpSearch" runat="server"></div>
<uc:EmployeeList ID="EmployeeList1" runat="server" />
</form>
</body>
</html>
