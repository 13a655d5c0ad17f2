<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.MultiSelectListBox" %>
<table id="tblMultiSelectListControl" runat="server"></table>
<table><tr id="trFilter" runat="server"><td><asp:DropDownList ID="ddlCodeList" runat="server" Visible="false" OnSelectedIndexChanged="ddlCodeList_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table id="tblSelected" runat="server"></table>
<asp:Label ID="lblSelectedListTitle" runat="server" />
<asp:ListBox ID="ListSelected" runat="server" />
<asp:Button ID="btnSelect" runat="server" Text="Select" />
<asp:Button ID="btnUnSelect" runat="server" Text="Un Select" />
<asp:HiddenField ID="hidSelectedCode" runat="server" />
<table id="tblUnSelected" runat="server"></table>
<asp:Label ID="lblUnSelectedListTitle" runat="server" />
<asp:ListBox ID="ListUnSelected" runat="server" />
