// Marks on the month calendar the days the page hands over in customDays: [year, month, day, colour, image, html].
// Each day of the calendar is a link whose postback argument counts the days from 1 January 2000.
window.addEventListener('load', function () {
    if (typeof customDays == 'undefined') return;
    var links = document.getElementsByTagName('a');
    for (var i = 0; i < links.length; i++) {
        var m = /__doPostBack\('[^']*','(\d+)'\)/.exec(links[i].href);
        if (!m) continue;
        var d = new Date(2000, 0, 1 + parseInt(m[1], 10));
        for (var j = 0; j < customDays.length; j++) {
            var c = customDays[j];
            if (c[0] != d.getFullYear() || c[1] != d.getMonth() + 1 || c[2] != d.getDate()) continue;
            var cell = links[i].parentNode;
            if (c[3]) cell.style.backgroundColor = c[3];
            if (c[4]) cell.style.backgroundImage = 'url(' + c[4] + ')';
            if (c[5]) cell.appendChild(document.createElement('div')).innerHTML = c[5];
        }
    }
});
