<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveAdjustment" %>
<%@ Register TagPrefix="uc" TagName="EmployeeList" Src="~/Controls/EmployeeList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:EmployeeList ID="EmployeeList1" runat="server" />
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblComp" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblScheme" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlScheme" runat="server" OnSelectedIndexChanged="ddlScheme_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:Label ID="lblEmp" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmp" runat="server" OnSelectedIndexChanged="ddlEmp_SelectedIndexChanged" AutoPostBack="true" />
<asp:ImageButton ID="ibtnEmpSearch" runat="server" ImageUrl="~/img/magnify.gif" AlternateText="Search" ToolTip="Search" />
<asp:Button ID="btnEmpList" runat="server" Text="Emp List" OnClick="btnEmpList_Click" />
<asp:Label ID="lblCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlCode" runat="server" OnSelectedIndexChanged="ddlCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="clGridView" runat="server" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowCommand="clGridView_RowCommand" OnRowDataBound="clGridView_RowDataBound" OnRowDeleting="clGridView_RowDeleting" OnRowEditing="clGridView_RowEditing" OnRowUpdating="clGridView_RowUpdating" AutoGenerateColumns="false"><Columns>
<asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
<asp:BoundField HeaderText="Emp No" DataField="EMP_NO" ReadOnly="true" />
<asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Label ID="lblType" runat="server" Text='<%# Eval("ADJU_TYPE") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlType" runat="server"><asp:ListItem Value="1">Adjustment</asp:ListItem><asp:ListItem Value="2">B/F</asp:ListItem><asp:ListItem Value="3">Forfeit</asp:ListItem></asp:DropDownList><asp:Label ID="lblHidType" runat="server" Visible="false" Text='<%# Eval("ADJU_TYPE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Leave Code"><ItemTemplate><asp:Label ID="lblLeaveCode" runat="server" Text='<%# Eval("LEAVE_CODE") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlLeaveCode" runat="server" /><asp:Label ID="lblHidLeaveCode" runat="server" Visible="false" Text='<%# Eval("LEAVE_CODE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Leave Date"><ItemTemplate><asp:Label ID="lblLeaveDate" runat="server" Text='<%# Eval("LEAVE_DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate><EditItemTemplate><lx:WebDateChooser ID="wdcDate" runat="server" Value='<%# Eval("LEAVE_DATE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Expired Date"><ItemTemplate><asp:Label ID="lblExpiredDate" runat="server" Text='<%# Eval("EXPIRED_DATE", "{0:dd/MM/yyyy}") %>' /></ItemTemplate><EditItemTemplate><lx:WebDateChooser ID="wdcExpDate" runat="server" Value='<%# Eval("EXPIRED_DATE") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Day"><ItemTemplate><asp:Label ID="lblLvDay" runat="server" Text='<%# Eval("LVDAY") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtLvDay" runat="server" Text='<%# Eval("LVDAY") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Hour"><ItemTemplate><asp:Label ID="lblLvHour" runat="server" Text='<%# Eval("LVHOUR") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtLvHour" runat="server" Text='<%# Eval("LVHOUR") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Approval"><ItemTemplate><asp:Label ID="lblApproval" runat="server" Text='<%# Eval("APPROVAL") %>' /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlApproval" runat="server"><asp:ListItem Value="Y">Yes</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList><asp:Label ID="lblHidApproval" runat="server" Visible="false" Text='<%# Eval("APPROVAL") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Remarks"><ItemTemplate><asp:Label ID="lblRemarks" runat="server" Text='<%# Eval("REMARKS") %>' /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtRemarks" runat="server" Text='<%# Eval("REMARKS") %>' /></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="ID"><ItemTemplate><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<asp:Label ID="lblErrorMsg" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<ajax:ModalPopupExtender ID="mpeEmpSearch" runat="server" PopupControlID="pnlEmpSearch" />
<asp:Panel ID="pnlEmpSearch" runat="server" />
<asp:Label ID="lblSerachTitle1" runat="server" />
<div id="ifrmEmpSearch" runat="server"></div>
</form>
</body>
</html>
