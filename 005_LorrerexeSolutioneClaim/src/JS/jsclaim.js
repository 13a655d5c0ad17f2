// eClaim's own page functions, which the code-behind names (BasePage links this file on every eClaim page).

// Submit, Code Setup, Define Default Flow: the page's confirm box (divConfirm, holding btnConfirm) asks before the
// work is done; its Close button hides it again.
function showConfirmPrompt() {
    document.getElementById('divConfirm').style.display = 'block';
}

// Code Setup, Define Default Flow: btnConfirm's click keeps a second click from starting the work twice. The buttons
// are disabled once the form is on its way (a button disabled in its own click would not submit).
function disableButton() {
    setTimeout(function () {
        var buttons = document.querySelectorAll('#divConfirm input');
        for (var i = 0; i < buttons.length; i++) buttons[i].disabled = true;
    }, 0);
}

// Reject and the approver's edits need a reason: the page's reason box (divReason, holding txtReason and the button
// that sends it) is shown after the first click.
function PromptReasonForAmendment() {
    document.getElementById('divReason').style.display = 'block';
    document.getElementById('txtReason').focus();
}

// ClaimInput: an approver saved a line (row: '#' and the grid row's client id) without a reason: the reason box is
// shown, and its Save saves that line again through the row's Update link (which posts back the row's own name).
function PromptReasonForRecAmendment(row) {
    PromptReasonForAmendment();
    var name = row.substring(1).replace(/_/g, '$') + '$';
    document.getElementById('btnSave').onclick = function () {
        var updates = document.querySelectorAll('.grid_button_update');
        for (var i = 0; i < updates.length; i++) {
            if (updates[i].parentNode.href.indexOf(name) < 0) continue;
            updates[i].parentNode.click();
            return false;
        }
        return true;
    };
}

// ShowFancyBox opens the page's pop-up box (fancybox, ~/js/fancybox, holding another eClaim page in a frame). The page
// in it hands its answer back through parent.setValue and parent.SubmitForm: the answer goes into the page's hidValue
// and the page posts back with the button whose handler reads it. Per page: the page the box shows, that button.
var FancyBoxes = {
    submitpage: ['../SelfSelectApproval.aspx?trans_no=', 'btnConfirm'],      // Submit: the approvers the employee picks
    travelrequestinput: ['TravelExpensesItem.aspx', 'btnAddRowData'],       // Add Row: the new line's expense item
    travelexpinput: ['TravelExpensesItem.aspx', 'btnAddRowData'],
    travelrequestlist: ['../../EntryOfficerSelectEmp.aspx', 'btnProceed'],  // the entry officer's Add: the employee
    travelexplist: ['../../EntryOfficerSelectEmp.aspx', 'btnProceed'],
    viewtravelrequestlist: ['../../EntryOfficerSelectEmp.aspx', 'btnProceed'],
    claiminput: ['', 'btnSubmit'],        // a line over its limit: the offset page the server names (hidFancyBoxUrl)
    appflowsetup: ['PromptClearApprovalFlow.aspx', '']                      // flows exist: clear them, set up anew?
};

function FancyBox() {
    return FancyBoxes[location.pathname.replace(/.*\//, '').replace(/\.aspx$/i, '').toLowerCase()];
}

// Submit passes its trans_no, which goes on the pop-up's address. The library is loaded on first use where the page
// has not linked it (BasePage links it only for self-selected approvers).
function ShowFancyBox(transNo) {
    var href = FancyBox()[0] || document.getElementById('hidFancyBoxUrl').value;
    if (transNo != null) href += encodeURIComponent(transNo);
    OpenFancyBox(href);
}

function OpenFancyBox(href) {
    if (!$.fancybox) {
        var folder = $('script[src$="jsclaim.js"]').attr('src').replace('jsclaim.js', '../../js/fancybox/');
        $('<link rel="stylesheet" type="text/css" />').attr('href', folder + 'jquery.fancybox.css').appendTo('head');
        $.getScript(folder + 'jquery.fancybox.js', function () { OpenFancyBox(href); });
        return;
    }
    $.fancybox.open({ href: href, type: 'iframe' });
}

// Travel Calendar: each trip's "Click Here To View Detail" link (006 TravelCalendarManager, class aclass) names its
// detail page (TravelCalendarDetail.aspx) in rel, which opens in the pop-up box.
$(document).on('click', 'a.aclass', function () {
    OpenFancyBox($(this).attr('rel'));
    return false;
});

function setValue(value) {
    document.getElementById('hidValue').value = value;
}

function SubmitForm() {
    document.getElementById(FancyBox()[1]).click();
}

// The entry forms' panels (class minimize) can be closed; the closed ones are listed at the top of the page (div_list)
// to open again and remembered in the cookie ECLAIM. HideDiv(panel, '') closes it without changing the cookie.
function HideDiv(panel, save) {
    $(panel).hide();
    $('<a href="#"></a>').text($(panel).attr('id')).appendTo('#div_list').click(function () {
        $(panel).show();
        $(this).remove();
        $.cookie('ECLAIM', ($.cookie('ECLAIM') || '').replace(panel.id + ',', ''), { path: '/' });
        return false;
    });
    if (save) $.cookie('ECLAIM', ($.cookie('ECLAIM') || '') + panel.id + ',', { path: '/' });
}

function CloseParent(button) {
    HideDiv(button.parentNode, 'save');
}
