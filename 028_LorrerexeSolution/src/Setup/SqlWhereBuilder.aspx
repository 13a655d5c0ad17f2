<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.SqlWhereBuilder" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title>
<script type="text/javascript" src="../js/jquery.min.js"></script>
<script type="text/javascript" src="../js/fancybox/jquery.fancybox.js"></script>
</head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
Query Code <asp:TextBox ID="txtQueryCode" runat="server" />
<input type="hidden" id="hidQueryCode" runat="server" />
<input type="hidden" id="hidResult" runat="server" />
<input type="hidden" id="hidArrValue" runat="server" />
<input type="hidden" id="hidAction" runat="server" />
<table id="tblQuery"><tr><th>(</th><th>Field</th><th>Operator</th><th>Value</th><th>)</th><th>And/Or</th><th></th></tr></table>
<select id="selField" style="display:none"><asp:Literal ID="litFieldList" runat="server" /></select>
<input type="button" value="Add Condition" onclick="addRow()" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" OnClientClick="return collect();" />
</form>
<script type="text/javascript">
    // field -> "type|input or select|heading", filled by the page (litFieldType)
    var h = { put: function (k, v) { this[k] = v; } };
    <asp:Literal ID="litFieldType" runat="server" />
    // a list of values, each a text or a [value, text] pair
    function sel(vals, v) {
        var s = document.createElement('select');
        vals.forEach(function (x) { x = x instanceof Array ? x : [x, x]; s.add(new Option(x[1], x[0], false, x[0] == v)); });
        return s;
    }
    // the value box of a field: a list of its codes (GetCodeTable) for a code field, else a text box
    function valueBox(f, v) {
        if ((h[f] || '').split('|')[1] == 'select') {
            var codes = SqlWhereBuilder.GetCodeTable(f) || [];
            return sel([['', '']].concat(codes.map(function (c) { return [c.CODE, c.CODE + ' ' + c.DESC]; })), v);
        }
        var t = document.createElement('input'); t.type = 'text'; t.value = v || ''; return t;
    }
    // one condition row: (, field, operator, value, ), the relation to the next row, and the QUERY row's id
    function addRow(q) {
        q = q || {};
        var tr = document.getElementById('tblQuery').insertRow(-1), field = document.getElementById('selField').cloneNode(true), del = document.createElement('input');
        tr.setAttribute('data-id', q.Id || '');
        field.removeAttribute('id'); field.style.display = ''; if (q.Field) field.value = q.Field;
        field.onchange = function () { tr.cells[3].replaceChild(valueBox(field.value), tr.cells[3].firstChild); };
        del.type = 'button'; del.value = 'Remove'; del.onclick = function () { tr.parentNode.removeChild(tr); };
        [sel(['', '('], q.BracketStart), field, sel(['=', '<>', '>', '>=', '<', '<='], q.Operator), valueBox(field.value, q.Value), sel(['', ')'], q.BracketEnd),
            sel(['', 'AND', 'OR'], (q.AndField || '').toUpperCase()), del].forEach(function (el) { tr.insertCell(-1).appendChild(el); });
    }
    // status|field|op|value|status2|relation|id|description, rows joined by ###, as btnSave_Click reads them
    function collect() {
        var rows = document.getElementById('tblQuery').rows, arr = [];
        for (var i = 1; i < rows.length; i++) {
            var c = rows[i].cells, f = c[1].firstChild.value, op = c[2].firstChild.value, v = c[3].firstChild.value;
            var head = (h[f] || '||' + f).split('|')[2];
            arr.push([c[0].firstChild.value, f, op, v, c[4].firstChild.value, c[5].firstChild.value, rows[i].getAttribute('data-id'), head + ' ' + op + ' ' + v].join('|'));
        }
        document.getElementById('hidArrValue').value = arr.join('###');
        return true;
    }
    var code = document.getElementById('txtQueryCode').value, rows = code ? SqlWhereBuilder.GetQueryTable(code) : null;
    if (rows && rows.length) rows.forEach(addRow); else addRow();
</script>
</body>
</html>
