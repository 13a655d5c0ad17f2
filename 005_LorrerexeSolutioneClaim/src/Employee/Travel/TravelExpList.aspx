<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TravelExpList.aspx.cs" Inherits="Lorrerex.eSolution.eClaim.TravelExpList" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" EnableViewState="false" />
<table><tr id="trEntryOfficer" runat="server" visible="false"><td>Employee <asp:DropDownList ID="ddlEmpNo" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" OnSelectedIndexChanged="ddl_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
Year <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddl_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlMonth" runat="server" Visible="false" />
Status <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddl_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="gvClaim" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvClaim_RowDataBound" OnPageIndexChanging="gvClaim_PageIndexChanging" OnDataBound="gvClaim_DataBound" AutoGenerateColumns="false" DataKeyNames="CLAIM_APPROVED,STATUS,EMPCODE,TRAVEL_REQ_TRANS_NO"><Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbRow" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="APPLY_DATE" HeaderText="Date" />
<asp:BoundField DataField="EMPCODE" HeaderText="Emp No" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="TRANS_NO" HeaderText="Trans No" />
<asp:BoundField DataField="TRAVEL_REQ_TRANS_NO" HeaderText="Travel Request" />
<asp:BoundField DataField="TOTAL" HeaderText="Total" />
<asp:BoundField DataField="ER_AMOUNT" HeaderText="Employer Amount" />
<asp:BoundField DataField="CLAIM_TYPE" HeaderText="Claim Type" />
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<lx:TSButton ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
<lx:TSButton ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<lx:TSButton ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<lx:TSPopupPanel ID="pPopup" runat="server" />
<asp:HiddenField ID="hidValue" runat="server" />
<div id="divReason" style="display:none">Reason for rejection <asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Reject" OnClick="btnSubmit_Click" /></div>
<asp:Button ID="btnProceed" runat="server" Text="Proceed" OnClick="btnProceed_Click" style="display:none" />
</form>
</body>
</html>
