/*
 * Declares job sheet writes: an update by id with an optional table and job, activity and task
 * values, and two Save overloads, a nullable int id returning an int pair and a string id
 * returning a ResultItem.
 */
using System;
using System.Data;
using System.Transactions;
using Lorrerex.Data;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Adapters;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface IJobSheetManager
	{
        int Update(int id, object obj = null, DataTable dt = null, string job = "", string activity = "", string task = "");
        Tuple<int, int> Save(int? id, DataTable dt);
        ResultItem Save(string id, DataTable dt);
    }
}
