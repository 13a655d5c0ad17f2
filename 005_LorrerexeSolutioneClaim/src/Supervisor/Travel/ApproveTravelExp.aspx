<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ApproveTravelExp" %>
<%@ Register TagPrefix="ec" Namespace="Lorrerex.eSolution.eClaim.Core" Assembly="Lorrerex.eSolution.eClaim.Core" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<input type="hidden" id="hidLoginEmp" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Supervisor" PageName="Approve Travel Expenses" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvTravel" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvTravel_RowDataBound" AutoGenerateColumns="false" DataKeyNames="TRANS_NO,EMP_NO,CLAIM_CODE"><Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbRow" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="CREATE_DATE" HeaderText="Date" />
<asp:BoundField DataField="CLAIM_TYPE" HeaderText="Claim Type" />
<asp:BoundField DataField="TRANS_NO" HeaderText="Trans No" />
<asp:BoundField DataField="EMP_NO" HeaderText="Emp No" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="TOTAL" HeaderText="Total" />
<asp:BoundField DataField="ER_AMOUNT" HeaderText="Employer Amount" />
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
<lx:TSButton ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<lx:TSButton ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<ec:ClmTravelPopUpPanel ID="pPopup" runat="server" />
<div id="divReason" style="display:none">Reason for rejection <asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Reject" OnClick="btnSubmit_Click" /></div>
</form>
</body>
</html>
