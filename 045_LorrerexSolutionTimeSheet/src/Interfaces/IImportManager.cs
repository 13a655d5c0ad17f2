/*
 * Declares imports for a list of employee numbers, a single number with an optional
 * ImportManager.Entity, or an entity alone, each returning an int. It also prepares a global cache
 * for one string or a range, and deletes terminated rows between two dates.
 */
using System;
using System.Transactions;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public interface IImportManager
    {
        int Import(List<string> empNo);
        int Import(string empNo, ImportManager.Entity ent = null);
        int Import(ImportManager.Entity ent);
        void PrepareGlobalCache(string empNos);
        void PrepareGlobalCache(string empNoFrom, string empNoTo);
        void DeleteTerminated(DateTime dateFrom, DateTime dateTo, bool blankStatusOnly);
    }
}
