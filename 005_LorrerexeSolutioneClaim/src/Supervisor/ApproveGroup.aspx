<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ApproveGroup" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<input type="hidden" id="hidLoginEmp" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<asp:Label ID="lblRole" runat="server" Text="Role" />
<asp:DropDownList ID="ddlRole" runat="server" OnSelectedIndexChanged="ddlRole_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trFilter" runat="server" visible="false"><td>Year <asp:DropDownList ID="ddlYearFilter" runat="server" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="Label1" runat="server" Text="Claim Type" />
<asp:DropDownList ID="ddlClaimType" runat="server" OnSelectedIndexChanged="ddlFilter_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
Search <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Text="Emp No" Value="EMP_NO" /><asp:ListItem Text="Name" Value="EMP_NAME" /><asp:ListItem Text="Trans No" Value="TRANS_NO" /></asp:DropDownList>
<asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:GridView ID="gvClaim" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvClaim_RowDataBound" AutoGenerateColumns="false" DataKeyNames="TRANS_NO,EMP_NO,CLAIM_CODE"><Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbRow" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="CREATE_DATE" HeaderText="Date" />
<asp:BoundField DataField="CLAIM_TYPE" HeaderText="Claim Type" />
<asp:BoundField DataField="TRANS_NO" HeaderText="Trans No" />
<asp:BoundField DataField="CLAIM_CODE" HeaderText="Claim" />
<asp:BoundField DataField="EMP_NO" HeaderText="Emp No" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="TOTAL" HeaderText="Total" />
<asp:BoundField DataField="ER_AMOUNT" HeaderText="Employer Amount" />
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnEditClaim" runat="server" Text="Edit" OnClick="btnEdit_Click" />
<lx:TSButton ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<lx:TSButton ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<lx:TSPopupPanel ID="pPopup" runat="server" />
<div id="divReason" style="display:none">Reason for rejection <asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Reject" OnClick="btnSubmit_Click" /></div>
<asp:HiddenField ID="txtSelectedId" runat="server" />
</form>
</body>
</html>
