<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ViewApprovedTravelExp" %>
<%@ Register TagPrefix="ec" Namespace="Lorrerex.eSolution.eClaim.Core" Assembly="Lorrerex.eSolution.eClaim.Core" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Supervisor" PageName="View Approved Travel Expenses" />
<input type="hidden" id="hidLoginEmp" runat="server" />
Year <asp:DropDownList ID="ddlPeriod" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_SelectedIndexChanged" />
<asp:DropDownList ID="ddlMonth" runat="server" Visible="false" />
Status <asp:DropDownList ID="ddlStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_SelectedIndexChanged"><asp:ListItem Text="- ALL -" Value="" /><asp:ListItem Text="Approved" Value="1" /><asp:ListItem Text="Rejected" Value="0" /></asp:DropDownList>
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvClaim" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvClaim_RowDataBound" AutoGenerateColumns="false" DataKeyNames="CLAIM_APPROVED,TRANS_NO,MEDICAL_CODE,EMP_NO,STATUS"><Columns>
<asp:BoundField DataField="CREATE_DATE" HeaderText="Date" />
<asp:BoundField DataField="TRANS_NO" HeaderText="Trans No" />
<asp:BoundField DataField="TRAVEL_REQ_TRANS_NO" HeaderText="Travel Request" />
<asp:BoundField DataField="EMP_NO" HeaderText="Emp No" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="TOTAL" HeaderText="Total" />
<asp:BoundField DataField="ER_AMOUNT" HeaderText="Employer Amount" />
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<ec:ClmTravelPopUpPanel ID="pPopup" runat="server" />
</form>
</body>
</html>
