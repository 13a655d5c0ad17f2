<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailCcGroupSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlGroupName" runat="server" OnSelectedIndexChanged="ddlGroupName_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddGroup" runat="server" OnClick="btnAddGroup_Click" />
<asp:Button ID="btnEditGroup" runat="server" OnClick="btnEditGroup_Click" />
<asp:Button ID="btnDeleteGroup" runat="server" OnClick="btnDeleteGroup_Click" />
<asp:GridView ID="gvEmailCC" runat="server" OnRowEditing="gvEmailCC_RowEditing" OnRowDataBound="gvEmailCC_RowDataBound" OnRowCancelingEdit="gvEmailCC_RowCancelingEdit" OnRowUpdating="gvEmailCC_RowUpdating" OnRowDeleting="gvEmailCC_RowDeleting" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<div id="divSetup" runat="server"></div>
<asp:TextBox ID="txtGroupName" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btn_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
</form>
</body>
</html>
