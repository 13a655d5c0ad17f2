// Stand-in for the Easy Confirm Dialog jQuery plug-in (an outside script no registry serves), written from its one
// caller, 052's UiDialog: $(selector).easyconfirm({ locale: { text, title, resizable, draggable, modal, width, height,
// button: [cancel, confirm] } }). A click on the element first asks in a jQuery UI dialog; Confirm clicks it again and
// lets that click go on (a button's post back), Cancel drops it.
(function ($) {
    $.fn.easyconfirm = function (options) {
        var o = $.extend({ text: 'Are you sure?', title: 'Confirm', button: ['Cancel', 'Confirm'], modal: true }, options && options.locale);
        return this.each(function () {
            var el = this, confirmed = false;
            $(el).on('click', function (e) {
                if (confirmed) { confirmed = false; return true; }
                e.preventDefault(); e.stopImmediatePropagation();
                var buttons = {};
                buttons[o.button[0]] = function () { $(this).dialog('close'); };
                buttons[o.button[1]] = function () { $(this).dialog('close'); confirmed = true; el.click(); };
                $('<div/>').html(o.text).dialog({ title: o.title, modal: o.modal, resizable: o.resizable, draggable: o.draggable,
                    width: o.width || 300, height: o.height || 'auto', buttons: buttons,
                    close: function () { $(this).dialog('destroy').remove(); } });
                return false;
            });
        });
    };
})(jQuery);
