/*
 * Declares shift resolution and listings. GetShift returns a bool and hands back the shift, its
 * key and code, and a string-keyed shift cache through ref arguments. The rest list shift codes
 * for a work group, employee and nullable date, query a table from a ShiftParam, and filter a
 * table by employee and two work groups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Managers;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public interface IShiftManager
    {
        bool GetShift(TimeSheetEntity timesheet, ref ShiftEntity shift, ref string shiftKey, ref string shiftCode, ref Dictionary<string, ShiftEntity> shiftCache);
        List<string> GetShifts(string workGroup, string empNo, DateTime? date);
        DataTable GetShifts(ShiftParam param);
        DataTable FilterShifts(DataTable shifts, string empNo, string workGroup, string workGroup2);
    }
}
