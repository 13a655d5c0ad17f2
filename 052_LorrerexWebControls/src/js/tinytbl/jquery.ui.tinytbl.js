/* jquery.ui.tinytbl: keeps a table's head, foot and first columns in place while its box scrolls (the project's own
   plug-in, written from its callers: 052's grids, eLeave's Leave Code Setup, Access Setup).
   $(table).tinytbl({ direction: 'ltr' or 'rtl', thead: true, tfoot: false, cols: 2, width: 900, height: 370, renderer: true })
   wraps the table in a box of that size; $(table).tinytbl('destroy') puts it back as it was. */
(function ($) {
    $.fn.tinytbl = function (options) {
        return this.each(function () {
            var table = $(this);
            if (table.parent().hasClass('ui-tinytbl')) {
                table.find('.ui-tinytbl-cell').each(function () { $(this).attr('style', $(this).data('tinytbl-style')).removeClass('ui-tinytbl-cell'); });
                table.unwrap();
            }
            if (options === 'destroy') return;
            var o = $.extend({ direction: 'ltr', thead: true, tfoot: false, cols: 0, width: 'auto', height: 'auto' }, options);
            table.wrap('<div class="ui-tinytbl"></div>').parent().css({ width: o.width, height: o.height, direction: o.direction });
            var fix = function (cell, css) {
                cell = $(cell);
                if (!cell.hasClass('ui-tinytbl-cell')) cell.data('tinytbl-style', cell.attr('style') || '').addClass('ui-tinytbl-cell');
                if (/transparent|rgba\(0, 0, 0, 0\)/.test(cell.css('background-color')))
                    css['background-color'] = /transparent|rgba\(0, 0, 0, 0\)/.test(cell.parent().css('background-color')) ? '#fff' : cell.parent().css('background-color');
                cell.css(css);
            };
            table.find('tr').each(function () {
                var offset = 0;
                $(this).children().slice(0, o.cols).each(function () {
                    var css = { position: 'sticky', 'z-index': 1 };
                    css[o.direction == 'rtl' ? 'right' : 'left'] = offset;
                    offset += $(this).outerWidth();
                    fix(this, css);
                });
            });
            if (o.thead) table.children('thead').find('th, td').each(function () { fix(this, { position: 'sticky', top: 0, 'z-index': 2 }); });
            if (o.tfoot) table.children('tfoot').find('th, td').each(function () { fix(this, { position: 'sticky', bottom: 0, 'z-index': 2 }); });
        });
    };
})(jQuery);
