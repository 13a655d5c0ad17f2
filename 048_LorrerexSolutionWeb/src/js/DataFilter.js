// The data filter's pictures beside its multi-select lists (imgEmp, imgMapField; 049 BaseDataFilter binds them): the
// entries selected in the list, in a jQuery UI dialog of the title given. A page that has not loaded jQuery UI (the
// CasualLabour filter's plain lists) gets it from ~/js, beside this file, on the first click.
var DataFilterScripts = document.currentScript.src.replace(/[^\/]*$/, '');

function OpenDdlDialog(title, multiSelectClientId) {
    if (!$.fn.dialog) {
        $('head').append($('<link rel="stylesheet" type="text/css"/>').attr('href', DataFilterScripts + 'jquery-ui/ui-lightness/jquery-ui.css'));
        return $.getScript(DataFilterScripts + 'jquery-ui/jquery-ui.min.js', function () { OpenDdlDialog(title, multiSelectClientId); });
    }
    var list = $('<div/>');
    $('#' + multiSelectClientId + ' option:selected').each(function () { list.append($('<div/>').text($(this).text())); });
    list.dialog({ title: title, modal: true });
}
