<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmpApprovalFlows" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Employee Approval Flows" />
Employee <asp:DropDownList ID="ddlEmpNo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmpNo_OnSelectedIndexChanged" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvEmpApproval" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowEditing="gvEmpApproval_RowEditing" OnRowDataBound="gvEmpApproval_RowDataBound" OnRowUpdating="gvEmpApproval_RowUpdating" OnRowCancelingEdit="gvEmpApproval_RowCancelingEdit" AutoGenerateColumns="false" DataKeyNames="MASTER_ID,LIMIT_TO"><Columns>
<asp:CommandField ShowEditButton="true" />
<asp:BoundField DataField="EMP_NO_NAME" HeaderText="Employee" ReadOnly="true" />
<asp:BoundField DataField="CLAIM_TYPE_DESC" HeaderText="Claim Type" ReadOnly="true" />
<asp:BoundField DataField="FLOW_CATEGORY_DESC" HeaderText="Category" ReadOnly="true" />
<asp:TemplateField HeaderText="Limit From"><ItemTemplate><asp:Label ID="lblLimitFrom" runat="server" Text='<%# Eval("LIMIT_FROM") %>' /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="LIMIT_TO" HeaderText="Limit To" ReadOnly="true" />
<asp:TemplateField HeaderText="Approval Path"><ItemTemplate><%# Eval("APP_PATH_CODE") %></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlAppPathCode" runat="server" /></EditItemTemplate></asp:TemplateField>
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
</form>
</body>
</html>
