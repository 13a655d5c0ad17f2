<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TravelRequestList" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Employee" PageName="Travel Request List" />
<asp:HiddenField ID="hidValue" runat="server" />
<asp:UpdatePanel ID="updatepanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<table><tr id="trEntryOfficer" runat="server" visible="false"><td>Employee <asp:DropDownList ID="ddlEmpNo" runat="server" DataTextField="EMP_NAME" DataValueField="EMP_NO" OnSelectedIndexChanged="ddl_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
Year <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddl_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlMonth" runat="server" Visible="false" />
Status <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddl_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtFilter" runat="server" Visible="false" />
<asp:GridView ID="gvTravel" runat="server" AllowPaging="true" PagerSettings-Visible="false" OnRowDataBound="gvTravel_RowDataBound" AutoGenerateColumns="false" DataKeyNames="CLAIM_APPROVED,STATUS,EMPCODE"><Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbRow" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="APPLY_DATE" HeaderText="Apply Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundField DataField="EMPCODE" HeaderText="Emp No" />
<asp:BoundField DataField="EMP_NAME" HeaderText="Name" />
<asp:BoundField DataField="TRANS_NO" HeaderText="Trans No" />
<asp:BoundField DataField="START_DATE" HeaderText="Start Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundField DataField="END_DATE" HeaderText="End Date" DataFormatString="{0:dd/MM/yyyy}" />
<asp:BoundField DataField="DEPARTURE_FROM" HeaderText="From" />
<asp:BoundField DataField="DESTINATION" HeaderText="Destination" />
<asp:BoundField DataField="REMARK" HeaderText="Purpose" />
</Columns></asp:GridView>
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<lx:TSButton ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
<lx:TSButton ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<lx:TSButton ID="btnSubmitDraft" runat="server" Text="Submit" OnClick="btnSubmitDraft_Click" />
<lx:TSButton ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<lx:TSPopupPanel ID="pPopup" runat="server" />
<asp:Button ID="btnProceed" runat="server" Text="Proceed" OnClick="btnProceed_Click" style="display:none" />
<div id="divReason" style="display:none">Reason for rejection <asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Reject" OnClick="btnSubmit_Click" /></div>
</form>
</body>
</html>
