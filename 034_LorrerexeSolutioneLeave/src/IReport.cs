/*
 * Declares one report operation taking a data set, database connection and token.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using System.Data;

namespace Lorrerex.eSolution.eLeave
{
    public interface IReport
    {
        /// <summary>
        /// Passed by ref, so an implementation may replace the caller's data set or connection.
        /// </summary>
        void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken);
    }
}
