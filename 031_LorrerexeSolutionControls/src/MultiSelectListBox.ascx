<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.MultiSelectListBox" %>
<table id="tblMultiSelectListControl" runat="server"></table>
<table><tr id="trFilter" runat="server"><td></td></tr></table>
<asp:DropDownList ID="ddlCodeList" runat="server" OnSelectedIndexChanged="ddlCodeList_SelectedIndexChanged" AutoPostBack="true" />
<table id="tblSelected" runat="server"></table>
<asp:Label ID="lblSelectedListTitle" runat="server" />
<asp:ListBox ID="ListSelected" runat="server" />
<asp:Button ID="btnSelect" runat="server" Text="Select" />
<asp:Button ID="btnUnSelect" runat="server" Text="Un Select" />
<asp:HiddenField ID="hidSelectedCode" runat="server" />
<table id="tblUnSelected" runat="server"></table>
<asp:Label ID="lblUnSelectedListTitle" runat="server" />
<asp:ListBox ID="ListUnSelected" runat="server" />
