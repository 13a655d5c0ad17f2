<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TravelReqSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" ModuleName="Setup" PageName="Travel Request Setup" />
<div id="accordion" runat="server"></div>
<asp:TextBox ID="txtCode" runat="server" />
<asp:TextBox ID="txtDescription" runat="server" />
<table><tr id="trApprovalFlow" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlApprovalFlow" runat="server" />
<asp:DropDownList ID="ddlTemplate" runat="server" />
<asp:Button ID="btnSaveTravelReq" runat="server" OnClick="btnSaveTravelReq_Click" />
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label2" runat="server" />
<asp:GridView ID="gvRequestItem" runat="server" OnRowDataBound="gvRequestItem_RowDataBound" OnRowCancelingEdit="gvRequestItem_RowCancelingEdit" OnRowEditing="gvRequestItem_RowEditing" OnRowUpdating="gvRequestItem_RowUpdating" OnRowDeleting="gvRequestItem_RowDeleting" />
<asp:Button ID="btn" runat="server" />
<asp:UpdatePanel ID="UpdatePanelExp" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:TextBox ID="txtExpCode" runat="server" />
<asp:TextBox ID="txtExpDesc" runat="server" />
<table><tr id="trTravelExpAppFlow" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlExpApprovalFlow" runat="server" />
<asp:DropDownList ID="ddlExpTemplate" runat="server" />
<asp:Button ID="btnSaveTravelExp" runat="server" OnClick="btnSaveTravelExp_Click" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
<asp:Label ID="Label1" runat="server" />
<asp:GridView ID="gvExpenses" runat="server" OnRowDataBound="gvExpenses_RowDataBound" OnRowCancelingEdit="gvExpenses_RowCancelingEdit" OnRowEditing="gvExpenses_RowEditing" OnRowUpdating="gvExpenses_RowUpdating" OnRowDeleting="gvExpenses_RowDeleting" />
<asp:Button ID="btnAddExp" runat="server" OnClick="btnAddExp_Click" />
</form>
</body>
</html>
