// MultiSelectDropDownList's close button (lnkbtnSelect): the ticked items (all with Select All) become the control's
// text and value (txtText, txtValue, "All" for none), which the page reads on its next postback, and the list closes.
function HideSelectList(button) {
    var prefix = button.id.substring(0, button.id.lastIndexOf('lnkbtnSelect'));
    var all = document.getElementById(prefix + 'chkbSelectAll');
    var list = document.getElementById(prefix + 'dltControl');
    var texts = [], values = [];
    var boxes = list ? list.querySelectorAll('input[type=checkbox]') : [];
    for (var i = 0; i < boxes.length; i++) {
        if (all && all.checked) boxes[i].checked = true;
        if (!boxes[i].checked) continue;
        texts.push(boxes[i].parentNode.querySelector('label[for="' + boxes[i].id + '"]').innerText);
        values.push(boxes[i].parentNode.querySelector('input[type=hidden]').value);
    }
    document.getElementById(prefix + 'txtText').value = texts.length ? texts.join(',') : 'All';
    document.getElementById(prefix + 'txtValue').value = values.join(',');
    document.getElementById(prefix + 'Container').style.display = 'none';
}
