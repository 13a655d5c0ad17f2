/*
 * Declares employee lookups: a table paired with a string for an id and column key, and a table of
 * employees for a start and end date that may each be null.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using Lorrerex.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public interface IEmpManager
    {
        Tuple<DataTable, string> GetRoute(string id, string colKey);
        DataTable GetDataFilterEmp(DateTime? startDate, DateTime? endDate);
    }
}
