/*
 * Declares timesheet workflow: filling a concrete or interface entity with an optional adjustment
 * table, saving changes or inserting from a DataSet with a status and optional remarks, routing to
 * a ResultItem, deleting and setting pending, mostly by id.
 */
using System.Transactions;
using Lorrerex.Data;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Params;
using System.Data;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public interface ITimeSheetManager
    {
        TimeSheetEntity GetEntity(TimeSheetEntity ent, DataTable adjust = null);
        ITimeSheetEntity GetIEntity(ITimeSheetEntity ient, DataTable adjust = null);
        int UpdateChanges(int id, string status, DataSet ds, object obj = null, string empRemark = null, string supRemark = null);
        int Insert(int? id, string status, DataSet ds, object obj = null);
        ResultItem Route(int id, object obj = null);
        int Delete(int? id, object obj = null);
        int Pending(int? id);
    }
}
