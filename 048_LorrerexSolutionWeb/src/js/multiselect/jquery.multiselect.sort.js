/* multiselectsort, chained after multiselect() by 052's UiMultiSelect when EnableSorting is on: orders the list by
   text or value, offers the two orders in the menu's header and keeps the choice in the hiddenSortBy field, which
   the data filter reads on the server. */
(function ($) {
    $.widget("ech.multiselectsort", {
        options: { sortBy: "Text", label: "Sort by", textLabel: "Text", valueLabel: "Value", hiddenSortBy: "" },
        _create: function () {
            var self = this, o = this.options, pick = $("<select/>");
            if ($(o.hiddenSortBy).val()) o.sortBy = $(o.hiddenSortBy).val();
            pick.append($("<option value='Text'/>").text(o.textLabel), $("<option value='Value'/>").text(o.valueLabel));
            this.element.multiselect("widget").find(".ui-multiselect-header").append($("<span/>").text(o.label + " ").append(pick));
            pick.val(o.sortBy).change(function () { self.sort(this.value); });
            this.sort(o.sortBy);
        },
        sort: function (by) {
            var key = function (opt) { return by === "Value" ? opt.value : $(opt).text(); };
            this.element.append(this.element.find("option").get().sort(function (a, b) { return key(a).localeCompare(key(b)); }));
            $(this.options.hiddenSortBy).val(by);
            this.element.multiselect("refresh");
        }
    });
})(jQuery);
