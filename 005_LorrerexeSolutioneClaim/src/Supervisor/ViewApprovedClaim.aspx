<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ViewApprovedClaim" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Supervisor" PageName="View Approved Claim" />
<input type="hidden" id="hidLoginEmp" runat="server" />
Year <asp:DropDownList ID="ddlPeriod" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_SelectedIndexChanged" />
<asp:DropDownList ID="ddlMonth" runat="server" Visible="false" />
Status <asp:DropDownList ID="ddlStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_SelectedIndexChanged"><asp:ListItem Text="- ALL -" Value="" /><asp:ListItem Text="Approved" Value="1" /><asp:ListItem Text="Rejected" Value="0" /></asp:DropDownList>
<asp:Label ID="Label1" runat="server" Text="Claim Type" Visible="false" />
<asp:DropDownList ID="ddlClaimType" runat="server" Visible="false" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:Panel ID="Panel1" runat="server" />
Search <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Text="Emp No" Value="EMP_NO" /><asp:ListItem Text="Name" Value="EMP_NAME" /><asp:ListItem Text="Trans No" Value="TRANS_NO" /></asp:DropDownList>
<asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:GridView ID="gvClaim" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvClaim_RowDataBound" AutoGenerateColumns="false" DataKeyNames="CLAIM_APPROVED,TRANS_NO,MEDICAL_CODE,EMP_NO,STATUS"><Columns>
<asp:BoundField DataField="CREATE_DATE" HeaderText="Date" />
<asp:BoundField DataField="CLAIM_TYPE" HeaderText="Claim Type" />
<asp:BoundField DataField="TRANS_NO" HeaderText="Trans No" />
<asp:BoundField DataField="MEDICAL_CODE" HeaderText="Claim" />
<asp:BoundField DataField="EMP_NO" HeaderText="Emp No" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="CLAIM_APPROVED" HeaderText="Approved" />
<asp:BoundField DataField="TOTAL" HeaderText="Total" />
<asp:BoundField DataField="ER_AMOUNT" HeaderText="Employer Amount" />
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSPopupPanel ID="pPopup" runat="server" />
</form>
</body>
</html>
