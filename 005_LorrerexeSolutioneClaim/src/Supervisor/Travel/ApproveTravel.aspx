<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ApproveTravel" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="../../Pager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="../../ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<input type="hidden" id="hidLoginEmp" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Supervisor" PageName="Approve Travel Request" />
<asp:TextBox ID="txtFilter" runat="server" />
<asp:GridView ID="gvTravel" runat="server" OnRowDataBound="gvTravel_RowDataBound" />
<uc:Pager ID="custPager" runat="server" OnPageChanged="custPager_PageChanged" />
<lx:TSButton ID="btnEdit" runat="server" OnClick="btnEdit_Click" />
<lx:TSButton ID="btnApprove" runat="server" OnClick="btnApprove_Click" />
<lx:TSButton ID="btnReject" runat="server" OnClick="btnReject_Click" />
<lx:TSPopupPanel ID="pPopup" runat="server" />
<asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" />
</form>
</body>
</html>
