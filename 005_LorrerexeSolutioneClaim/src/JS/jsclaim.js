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
