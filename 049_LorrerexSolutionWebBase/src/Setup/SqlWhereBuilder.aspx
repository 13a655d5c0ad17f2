<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseSqlWhereBuilder" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Query Builder</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
    Query Code <asp:TextBox ID="txtQueryCode" runat="server" />
    <input type="hidden" id="hidQueryCode" runat="server" /><input type="hidden" id="hidResult" runat="server" />
    <input type="hidden" id="hidArrValue" runat="server" /><input type="hidden" id="hidAction" runat="server" />
    <table id="tblQuery"><tr><th>And/Or</th><th>(</th><th>Field</th><th>Operator</th><th>Value</th><th>)</th><th></th></tr></table>
    <select id="selField" style="display:none"><asp:Literal ID="litFieldList" runat="server" /></select>
    <input type="button" value="Add Condition" onclick="addRow()" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" OnClientClick="return collect();" />
</form>
<script type="text/javascript">
    // field -> "type|input or select|heading", filled by the page (litFieldType)
    var h = { put: function (k, v) { this[k] = v; } };
    <asp:Literal ID="litFieldType" runat="server" />
    // one condition row: relation, (, field, operator, value, ), and the QUERY row's id when it exists
    function sel(vals, v) { var s = document.createElement('select'); vals.forEach(function (x) { s.add(new Option(x, x, false, x == v)); }); return s; }
    function addRow(q) {
        q = q || {};
        var tr = document.getElementById('tblQuery').insertRow(-1), field = document.getElementById('selField').cloneNode(true), val = document.createElement('input'), del = document.createElement('input');
        tr.setAttribute('data-id', q.Id || '');
        field.removeAttribute('id'); field.style.display = ''; if (q.Field) field.value = q.Field;
        val.type = 'text'; val.value = q.Value || '';
        del.type = 'button'; del.value = 'Remove'; del.onclick = function () { tr.parentNode.removeChild(tr); };
        [sel(['', 'AND', 'OR'], q.AndField), sel(['', '('], q.BracketStart), field, sel(['=', '<>', '>', '>=', '<', '<=', 'LIKE', 'IN'], q.Operator), val, sel(['', ')'], q.BracketEnd), del]
            .forEach(function (el) { tr.insertCell(-1).appendChild(el); });
    }
    // status|field|op|value|status2|relation|id|description, rows joined by ###, as btnSave_Click reads them
    function collect() {
        var rows = document.getElementById('tblQuery').rows, arr = [];
        for (var i = 1; i < rows.length; i++) {
            var c = rows[i].cells, f = c[2].firstChild.value, op = c[3].firstChild.value, v = c[4].firstChild.value;
            var head = (h[f] || '||' + f).split('|')[2];
            arr.push([c[1].firstChild.value, f, op, v, c[5].firstChild.value, c[0].firstChild.value, rows[i].getAttribute('data-id'), head + ' ' + op + ' ' + v].join('|'));
        }
        document.getElementById('hidArrValue').value = arr.join('###');
        return true;
    }
    var code = document.getElementById('txtQueryCode').value;
    if (code && window.PageMethods) PageMethods.GetQueries(code, function (r) { (r || []).forEach(addRow); if (!r || !r.length) addRow(); });
    else addRow();
</script>
</body>
</html>
