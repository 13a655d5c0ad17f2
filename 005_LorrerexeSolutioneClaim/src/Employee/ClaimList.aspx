<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ClaimList" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Existing Claim" PageName="Claim List" />
<asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<table><tr><td id="tdEntryOfficer" runat="server" visible="false">Employee <asp:DropDownList ID="ddlEmpNo" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" /></td></tr></table>
Year <asp:DropDownList ID="ddlPeriod" runat="server" />
<asp:DropDownList ID="ddlMonth" runat="server" Visible="false" />
Status <asp:DropDownList ID="ddlStatus" runat="server" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
Search <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Text="Emp No" Value="EMPCODE" /><asp:ListItem Text="Name" Value="EMP_NAME" /><asp:ListItem Text="Trans No" Value="TRANS_NO" /></asp:DropDownList>
<asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<asp:GridView ID="gvClaim" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvClaim_RowDataBound" AutoGenerateColumns="false" DataKeyNames="CLAIM_APPROVED,STATUS,EMPCODE,MEDICAL_CODE"><Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbRow" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="APPLY_DATE" HeaderText="Date" />
<asp:BoundField DataField="CLAIM_TYPE" HeaderText="Claim Type" />
<asp:BoundField DataField="EMPCODE" HeaderText="Emp No" />
<asp:BoundField DataField="TRANS_NO" HeaderText="Trans No" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="TOTAL" HeaderText="Total" />
<asp:BoundField DataField="ER_AMOUNT" HeaderText="Employer Amount" />
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
<lx:TSButton ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<lx:TSButton ID="btnSubmitDraft" runat="server" Text="Submit" OnClick="btnSubmitDraft_Click" />
<lx:TSButton ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<lx:TSPopupPanel ID="pPopup" runat="server" />
<div id="divReason" style="display:none">Reason for rejection <asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Reject" OnClick="btnSubmit_Click" /></div>
</form>
</body>
</html>
