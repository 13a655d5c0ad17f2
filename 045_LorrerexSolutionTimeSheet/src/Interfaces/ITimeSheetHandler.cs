/*
 * Declares timesheet data handling: reading a DataTable for a TimeSheetParam, converting tables
 * into ITimeSheetEntity objects with a TimeSheetToken plus optional employees and codes, and
 * inserting, updating or deleting entities, each write returning an int.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using Lorrerex.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface ITimeSheetHandler
	{
        DataTable Get(TimeSheetParam param);
        /// <summary>
        /// Argument order differs between the two converters: here the token comes before the
        /// employees, while ToIEntities takes the employees first and makes the token optional.
        /// </summary>
        ITimeSheetEntity ToIEntity(DataTable timesheet, TimeSheetToken token, IEnumerable<EmpEntity> emps = null, DataTable codes = null);
        IEnumerable<ITimeSheetEntity> ToIEntities(DataTable timesheet, IEnumerable<EmpEntity> emps, TimeSheetToken token = null, DataTable codes = null);
        int Insert(ITimeSheetEntity ient, object obj = null);
        int Update(ITimeSheetEntity ient, object obj = null);
        int Delete(TimeSheetEntity ent, object obj = null);
    }
}
