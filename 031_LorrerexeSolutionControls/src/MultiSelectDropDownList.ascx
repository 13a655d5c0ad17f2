<%@ Control Language="C#" Inherits="Lorrerex.eSolution.Controls.MultiSelectDropDownList" %>
<script type="text/javascript" src="<%= ResolveUrl("~/Controls/MultiSelectDropDownList.js") %>"></script>
<div id="divMain" runat="server"></div>
<div id="dvDisplay" runat="server"></div>
<asp:TextBox ID="txtText" runat="server" />
<asp:HiddenField ID="txtValue" runat="server" />
<asp:ImageButton ID="btnShow" runat="server" ImageUrl="~/img/select.gif" AlternateText="Select" ToolTip="Select" OnClientClick="document.getElementById(this.id.replace('btnShow', 'Container')).style.display = 'block'; return false;" />
<div id="Container" runat="server" style="display:none">
<div id="dvBtnHeader" runat="server"></div>
<input type="checkbox" id="chkbSelectAll" runat="server" />
<asp:Label ID="lblSellectAll" runat="server" Text="Select All" />
<asp:ImageButton ID="lnkbtnSelect" runat="server" ImageUrl="~/img/ok.gif" AlternateText="OK" ToolTip="OK" OnClick="lnkbtnSelect_Click" />
<input type="text" id="TxTSearch" runat="server" />
<div id="divList" runat="server"></div>
<asp:DataList ID="dltControl" runat="server" OnItemDataBound="dltControl_ItemDataBound"><ItemTemplate><asp:CheckBox ID="chkbItem" runat="server" Text='<%# Eval(TextFieldName) %>' /><asp:HiddenField ID="ValueItem" runat="server" Value='<%# Eval(ValueFieldName) %>' /></ItemTemplate></asp:DataList>
</div>
