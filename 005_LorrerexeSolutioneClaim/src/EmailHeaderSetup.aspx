<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.EmailHeaderSetup" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<div id="divTop" runat="server"></div>
<asp:DropDownList ID="ddlHeaderName" runat="server" OnSelectedIndexChanged="ddlHeaderName_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnAddHeader" runat="server" OnClick="btnAddHeader_Click" />
<asp:Button ID="btnEditHeader" runat="server" OnClick="btnEditHeader_Click" />
<asp:Button ID="btnDeleteHeader" runat="server" OnClick="btnDeleteHeader_Click" />
<asp:GridView ID="gvEmailHeader" runat="server" OnRowEditing="gvEmailHeader_RowEditing" OnRowDataBound="gvEmailHeader_RowDataBound" OnRowCancelingEdit="gvEmailHeader_RowCancelingEdit" OnRowUpdating="gvEmailHeader_RowUpdating" OnRowDeleting="gvEmailHeader_RowDeleting" />
<lx:TSButton ID="btnAddRow" runat="server" OnClick="btnAddRow_Click" />
<div id="divSetup" runat="server"></div>
<asp:TextBox ID="txtHeaderName" runat="server" />
<lx:TSButton ID="btnCommand" runat="server" OnClick="btn_Click" />
<lx:TSButton ID="btnBack" runat="server" OnClick="btnBack_Click" />
</form>
</body>
</html>
