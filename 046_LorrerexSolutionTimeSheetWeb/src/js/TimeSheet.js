// The TimeSheet pages' own grid handlers, named by 047's grids (BaseGrid, TimeSheetGrid, JobSheetGrid, OtReqGrid) and
// pages; the grids are jqGrid (~/js/jQGrid) with jquery.numeric and jquery.maskedinput. A grid handler gets the grid's
// table first; GridControl_MapingData (per row: id, rowEditable, isSumRow, isWeekRow, cells' colours) and
// GridControl_GlobalObject (PopupWindowObj, PostbackTrigger …) are written by the grid. jqGrid numbers the rows 1, 2 …
// (the rows' ID is not among the columns it reads), so a row's record is its entry in the mapping, which lists the rows
// in the grid's order (lines added in the grid, not yet saved, have none).

function MappingRow(grid, rowid) {
    var rows = $(grid).find('tr.jqgrow').not('.jqgrid-new-row');
    return (GridControl_MapingData || [])[rows.index($(grid).jqGrid('getGridRowById', rowid))];
}

function RowIdOf(grid, id) {
    var i = $.map(GridControl_MapingData || [], function (r, n) { return String(r.id) === String(id) ? n : null; })[0];
    return $(grid).find('tr.jqgrow').not('.jqgrid-new-row').eq(i).attr('id');
}

function RecordIds(grid, rowids) {
    return $.map(rowids, function (rowid) { var r = MappingRow(grid, rowid); return r && r.id !== '' ? r.id : null; }).join(',');
}

// A delete posts the records' ids (SaveTimeSheet reads recordId, SaveJobSheet id).
function GridBeforeDelete(grid, postdata) {
    postdata.id = postdata.recordId = RecordIds(grid, String(postdata.id).split(','));
    return postdata;
}

// Total rows in the page's .SumRow/.WeekRow styles, cells in the colours the page gives them.
function gridCompleteLoadedHandler(grid) {
    if (typeof GridControl_MapingData == 'undefined' || !GridControl_MapingData) return;
    var rows = $(grid).find('tr.jqgrow').not('.jqgrid-new-row');
    $.each(GridControl_MapingData, function (i, row) {
        var tr = rows.eq(i);
        if (row.isLastRow || row.isSumRow) tr.addClass('SumRow');
        if (row.isWeekRow) tr.addClass('WeekRow');
        $.each(row.columns || {}, function (name, cell) {
            if (cell.color) tr.find('td[aria-describedby="' + grid.id + '_' + name + '"]').css('background-color', cell.color);
        });
    });
}

// Time cells are typed as hh:mm; minutes past 59 are no time.
function EnteringTimingEdit(e) {
    $(e.target).mask('99:99');
}

function ExitingTimingEdit(e) {
    var m = /^\d\d:(\d\d)$/.exec(e.target.value);
    if (m && m[1] > 59) e.target.value = '';
}

// Hour and amount cells take a number only (jquery.numeric's key check).
function FloatInputControl(obj, e) {
    $(obj).data('numeric.decimal', '.').data('numeric.negative', false).data('numeric.decimalPlaces', -1);
    if (!$.fn.numeric.keypress.call(obj, e)) e.preventDefault();
}

function FloatInputVerification(e) {
    if (isNaN(Number(e.target.value))) e.target.value = '';
}

// Time sheet: a day (not the total row) is edited in the grid's form (double click) and saved through its editurl, SaveTimeSheet, which
// reads the row's id and whether it is a total row; the page then lists the days again (PostbackTrigger, its Query).
function TimeSheetRowEdit(grid, rowid) {
    var row = MappingRow(grid, rowid);
    if (row && row.rowEditable && !row.isLastRow) $(grid).jqGrid('editGridRow', rowid, {});
}

function TimeSheetBeforeSubmit(grid, postdata, formid) {
    var row = MappingRow(grid, postdata[grid.id + '_id']) || {};
    postdata.recordId = row.id;
    postdata.isSumRow = !!row.isSumRow;
    postdata.isWeekRow = !!row.isWeekRow;
    return [true, ''];
}

function TimeSheetSaved(grid) {
    $('#' + GridControl_GlobalObject.PostbackTrigger).click();
}

// A day's OT requisition and job sheet open in the page's dialog: OtRequisitionInput with the query the page's
// Encrypt method makes of the row ("OtReq"), JobSheet with the day's id and the selected days (copy targets).
function OtReqColumnClick(id, gridId) {
    var grid = $('#' + gridId), rowid = RowIdOf(grid[0], id), r = grid.jqGrid('getRowData', rowid);
    var selected = $.map(grid.jqGrid('getGridParam', 'selarrrow'), function (s) {
        var o = grid.jqGrid('getRowData', s);
        return o.EMP_NO + ':' + o.DATE;
    }).join(',');
    $.ajax({
        type: 'POST', url: location.pathname + '/Encrypt', contentType: 'application/json; charset=utf-8', dataType: 'json',
        data: JSON.stringify({ paramValue: 'OtReq', list: [id, r.DATE, r.EMP_NO, rowid, r.SHIFT, r.WORKGROUP, selected] }),
        success: function (q) { $OpenDialog(GridControl_GlobalObject.PopupWindowObj, { url: 'OtRequisitionInput.aspx?' + q.d, title: 'OT Requisition' }); }
    });
}

function JobNoColumnClick(id, gridId) {
    var ids = RecordIds($('#' + gridId)[0], $('#' + gridId).jqGrid('getGridParam', 'selarrrow'));
    $OpenDialog(GridControl_GlobalObject.PopupWindowObj, { url: 'JobSheet.aspx?id=' + id + '&ids=' + encodeURIComponent(ids), title: 'Job Sheet' });
}

// A day's punches (Timing, the day and the next) and its edits (EditLog, the audit trail's updates) open in the page's dialog.
function TimingColumnClick(id) {
    $OpenDialog(GridControl_GlobalObject.PopupWindowObj, { url: 'Timing.aspx?id=' + id, title: 'Timing' });
}

function EditLogColumnClick(id) {
    $OpenDialog(GridControl_GlobalObject.PopupWindowObj, { url: 'EditLog.aspx?id=' + id, title: 'Edit Log' });
}

// OtRequisitionInput, saved in the dialog, closes it.
function EditIsDoneHandler(obj, row) {
    $CloseDialog(GridControl_GlobalObject.PopupWindowObj);
}

// Job sheet: its lines are edited in the grid (a selected line, or one added with +), kept in the session by
// SaveJobSheet, and stored by Save: the page posts back PostbackTrigger (its Update), with hidSave 1 to save.
function GetUrlQueryString() {
    var keys = {};
    $.each(location.search.substring(1).split('&'), function (i, p) {
        var n = p.indexOf('=');
        if (n > 0) keys[p.substring(0, n)] = decodeURIComponent(p.substring(n + 1));
    });
    return keys;
}

function JobSheetEditParams(grid, rowid) {
    var row = MappingRow(grid, rowid), p = { keys: true, url: 'WebService/TimeSheetService.asmx/SaveJobSheet',
        extraparam: { LINK_ID: GetUrlQueryString()['id'] }, aftersavefunc: function (p, d) { aftersaveHandler(p, d); } };
    if (row) p.extraparam.id = row.id; else p.extraparam.oper = 'add';
    return p;
}

function aftersaveHandler(rowid, response) {
    var m = /"Msg"\s*:\s*"([^"]+)"/.exec(response && response.responseText || '');
    if (m) { alert(m[1]); $('#hidSave').val(''); return; }
    __doPostBack(GridControl_GlobalObject.PostbackTrigger, '');
}

function JobSheetSelectRow(grid, rowid, state) {
    var saved = $(grid).jqGrid('getGridParam', 'savedRow');
    if (saved.length && saved[0].id != rowid) $(grid).jqGrid('restoreRow', saved[0].id);
    if (state) $(grid).jqGrid('editRow', rowid, JobSheetEditParams(grid, rowid));
}

function JobSheetSave(gridId) {
    var grid = $('#' + gridId), saved = grid.jqGrid('getGridParam', 'savedRow');
    if (!saved || !saved.length) return true;
    $('#hidSave').val('1');
    if (!grid.jqGrid('saveRow', saved[0].id, JobSheetEditParams(grid[0], saved[0].id))) $('#hidSave').val('');
    return false;
}

// Job, activity and task numbers are picked from the service's lists (activities and tasks of the line's job).
function CodeListInit(method, data, val) {
    var select = $('<select/>');
    $.ajax({
        type: 'POST', url: 'WebService/TimeSheetService.asmx/' + method, contentType: 'application/json; charset=utf-8',
        dataType: 'json', async: false, data: JSON.stringify(data),
        success: function (r) {
            $.each(r.d ? JSON.parse(r.d) : [], function (i, o) { select.append($('<option/>').val(o.option.value).text(o.option.text)); });
        }
    });
    return select.val(val)[0];
}

function LineJobNo(option) {
    return $('#' + option.id.replace(/_(ACTIVITY|TASK)_NO$/, '_JOB_NO')).val() || '';
}

function jobNoListInit(grid, val, option) {
    return CodeListInit('GetJobNoList', {}, val);
}

function ActivityNoListInit(grid, val, option) {
    return CodeListInit('GetActivityNoList', { job: LineJobNo(option) }, val);
}

function TaskNoListInit(grid, val, option) {
    return CodeListInit('GetTaskNoList', { job: LineJobNo(option) }, val);
}

function GetDropDownValue(grid, obj, type) {
    return $(obj).val();
}

// OT requisitions: the selected rows are the ones Withdraw, Approve and Reject act on (hidID).
function OtReqSelectRow(grid) {
    $('#hidID').val(RecordIds(grid, $(grid).jqGrid('getGridParam', 'selarrrow')));
}

// Batch Approve: an employee's days open in a window of their own.
function OpenDetailDialog(url) {
    window.open(url, '', '');
    return false;
}

// Shift Setup: a row's Save As opens the copy page for the row's shift in the page's dialog (no postback); saved, the
// copy page hands back the work group copied to, whose shifts the list then shows (ShiftSetup.aspx?wg=, its Encode).
function CopyShift(id) {
    $OpenDialog('uiDialogCopy', { url: 'ShiftCopy.aspx?id=' + id });
    return false;
}

function SetValue(workGroup) {
    location.href = 'ShiftSetup.aspx?wg=' + encodeURIComponent(workGroup);
}
