<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.MultiSelectDropDownList" %>
<div id="divMain" runat="server" style="display:inline-block;position:relative">
<div id="dvDisplay" runat="server"><asp:TextBox ID="txtText" runat="server" /><asp:HiddenField ID="txtValue" runat="server" />
<asp:ImageButton ID="btnShow" runat="server" AlternateText="Show" OnClientClick="document.getElementById(this.id.replace(/btnShow$/, 'Container')).style.display = 'block'; return false;" /></div>
<div id="Container" runat="server" style="display:none;position:absolute;z-index:10;background:#fff;border:1px solid #999;">
<div id="dvBtnHeader" runat="server">
<input type="checkbox" id="chkbSelectAll" runat="server" onclick="var l = document.getElementById(this.id.replace(/chkbSelectAll$/, 'divList')).getElementsByTagName('input'); for (var i = 0; i < l.length; i++) if (l[i].type == 'checkbox') l[i].checked = this.checked;" />
<asp:Label ID="lblSellectAll" runat="server" Text="Select All" />
<asp:ImageButton ID="lnkbtnSelect" runat="server" AlternateText="Select" OnClick="lnkbtnSelect_Click" /></div>
<input type="text" id="TxTSearch" runat="server" />
<div id="divList" runat="server">
<asp:DataList ID="dltControl" runat="server" OnItemDataBound="dltControl_ItemDataBound"><ItemTemplate><asp:CheckBox ID="chkbItem" runat="server" Text='<%# Eval(TextFieldName) %>' /><asp:HiddenField ID="ValueItem" runat="server" Value='<%# Eval(ValueFieldName) %>' /></ItemTemplate></asp:DataList></div>
</div></div>
<script type="text/javascript">
// The close button's (lnkbtnSelect) script: the ticked items' texts and values go into txtText and txtValue
// ("All" when none), which the server reads, and the list closes.
function HideSelectList(btn) {
    var id = btn.id.replace(/lnkbtnSelect$/, ''), texts = [], values = [];
    var boxes = document.getElementById(id + 'divList').getElementsByTagName('input');
    for (var i = 0; i < boxes.length; i++) {
        if (boxes[i].type != 'checkbox' || !boxes[i].checked) continue;
        var label = document.querySelector("label[for='" + boxes[i].id + "']");
        texts.push(label ? label.innerText : '');
        values.push(document.getElementById(boxes[i].id.replace('chkbItem', 'ValueItem')).value);
    }
    document.getElementById(id + 'txtText').value = texts.length ? texts.join(',') : 'All';
    document.getElementById(id + 'txtValue').value = values.join(',');
    document.getElementById(id + 'Container').style.display = 'none';
}
</script>
