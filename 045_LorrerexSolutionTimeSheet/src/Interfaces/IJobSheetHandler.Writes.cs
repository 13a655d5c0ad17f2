/*
 * Declares the write half of IJobSheetHandler; Update accepts an optional extra object.
 */
using Lorrerex.Data;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public partial interface IJobSheetHandler
	{
        int Insert(JobSheetEntity jobsheet);
        int Update(JobSheetEntity jobsheet, object obj = null);
    }
}
