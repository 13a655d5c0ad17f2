<%@ Control Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Web.Controls.MultiSelectListBox" %>
<script type="text/javascript">
    // Moves the chosen items from one list to the other and keeps the selected list's codes in the hidden field.
    function fnMoveItems(from, to, selected, hid) {
        var f = document.getElementById(from), t = document.getElementById(to);
        for (var i = f.options.length - 1; i >= 0; i--) if (f.options[i].selected) t.appendChild(f.options[i]);
        var s = document.getElementById(selected), codes = [];
        for (var j = 0; j < s.options.length; j++) codes.push(s.options[j].value);
        document.getElementById(hid).value = codes.join(';');
        return false;
    }
</script>
<table id="tblMultiSelectListControl" runat="server"><tr>
    <td><table id="tblUnSelected" runat="server"><tr><td><asp:Label ID="lblUnSelectedListTitle" runat="server" /></td></tr>
        <tr><td><asp:ListBox ID="ListUnSelected" runat="server" SelectionMode="Multiple" Rows="6" /></td></tr></table></td>
    <td><asp:Button ID="btnSelect" runat="server" Text="&gt;" /><br /><asp:Button ID="btnUnSelect" runat="server" Text="&lt;" /></td>
    <td><table id="tblSelected" runat="server"><tr><td><asp:Label ID="lblSelectedListTitle" runat="server" /></td></tr>
        <tr><td><asp:ListBox ID="ListSelected" runat="server" SelectionMode="Multiple" Rows="6" /></td></tr></table></td>
</tr></table>
<asp:HiddenField ID="hidSelectedCode" runat="server" />
