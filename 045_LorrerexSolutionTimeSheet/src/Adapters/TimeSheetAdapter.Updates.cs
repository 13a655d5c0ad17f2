/*
 * Writes to the time-sheet table: a bulk status change on the rows a TimeSheetParam selects,
 * removal of rows dated after an employee's termination, and adding a column. UpdateStatusInSum2
 * reuses GetQuery for its where fragments and can narrow the employee filter with a stored query
 * expression. It then sets the status, approver and approval time. In the supervisor inbox it does
 * this on pending rows with a pending approval entry, and marks those entries approved. Otherwise
 * it does this on the rows whose status fits the given words and level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{


    public partial class TimeSheetAdapter : BaseAdapter
    {
        #region UpdateStatusInSum


        public int UpdateStatusInSum2(TimeSheetEntity ent, TimeSheetParam prm, int level, string status,CredentialToken credentialToken)
        {
            Dictionary<string, object> Params = new Dictionary<string, object>();
            List<string> Where = new List<string>();

            // Params holds the values for the GetQuery fragments, and GetDictionary later merges
            // them with the new column values for a single execute.
            GetQuery(prm, ref Where, ref Params);
            string sqlQuery;

            // The QueryCode is turned into an expression, by ReportDetailHandler on SQL databases
            // and by QueryHandler otherwise. The result is written back into the caller's param,
            // replacing the code.
            if (!string.IsNullOrEmpty(prm.Query.QueryCode))
            {
                prm.Query.QueryCode = (credentialToken.DbType == "SQL") ?
                    new ReportDetailHandler(credentialToken).GetExpression(prm.Query.QueryCode, "") :
                    new QueryHandler(credentialToken).GetExpression(prm.Query.QueryCode, "");
                // Only the first fragment that mentions EMP_NO is wrapped in a subquery on
                // EMPLOYEE that also applies the expression. For example, "EMP_NO = …" becomes
                // EMP_NO in (select EMP_NO from EMPLOYEE where EMP_NO = … and (expr)). Without an
                // EMP_NO fragment, the expression is not applied.
                for (int i = 0; i < Where.Count; i++)
                {
                    if (Where[i].Contains("EMP_NO"))
                    {
                        Where[i] = " EMP_NO in (select EMP_NO from EMPLOYEE where " + Where[i] + " and (" + prm.Query.QueryCode + ") ) \n";
                        break;
                    }
                }
            }
            var Params2 = new Dictionary<string, object>
            {
                {"STATUS", ent.Status},
                {"APPROVED_BY", ent.ApprovedBy},
                {"APPROVED_DATE", DateTime.Now},
            };
            // The set clause is built from these three values, and APPROVED_DATE is the local
            // clock at the time of the call.
            string setClause = GetSqlString(Operation.Update, Params2);
            if (prm.Query.IsSupInbox)
            {
                // The fragments are joined with the alias T, the name the time-sheet table has in
                // both joined statements below.
                string BRIRENEX_TRANS_Where = JoinQuery(Where, "T");
                // Only rows still marked Pending whose approval entry is 'P' are updated. The
                // status and level arguments are not used on this path.
                sqlQuery = "update {0} set {1} from BRIRENEX_TRANS T inner join BRIRENEX_APPROVAL A on T.ID = A.LINK_ID {2} and (T.STATUS like 'Pending%' and A.STATUS = 'P');";
                sqlQuery = string.Format(sqlQuery, TableName, setClause, BRIRENEX_TRANS_Where);
                // This runs second in the same batch, so it filters only on A.STATUS, because the
                // first statement may already have moved T.STATUS off Pending. The date and time
                // are written as literal text from the local clock.
                sqlQuery += string.Format("update BRIRENEX_APPROVAL set STATUS = 'A', " +
                    "DATE = '" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "', " +
                    "TIME = '" + DateTime.Now.ToString("HH:mm:ss") + "'" +
                    " from BRIRENEX_APPROVAL A inner join BRIRENEX_TRANS T on A.LINK_ID = T.ID {0} and (A.STATUS = 'P');", BRIRENEX_TRANS_Where);
            }
            else
            {
                // The items are not trimmed, so they must match the case labels exactly, including
                // spaces.
                string[] Status = status.Split(',');
                List<string> StatusStrg = new List<string>();
                foreach (string _status in Status)
                {
                    switch (_status)
                    {
                        case "Pending":
                            StatusStrg.Add("(STATUS = 'Pending')");
                            break;
                        case "Rejected":
                        case "Approved":
                            // Approved and Rejected expand to one exact status per level, from 1
                            // up to level. For example, "Approved" with level 2 gives 'Approved
                            // (1)' or 'Approved (2)'. A level of 0 or less adds nothing.
                            if (level <= 0) 
                                break;
                            for (int i = 1; i <= level; i++)
                            {
                                string tempStatus = string.Format("(STATUS = '{0} ({1})')", _status, i);
                                // This check stops a repeated word, or an explicit 'Approved (1)'
                                // next to "Approved", from adding the same condition twice.
                                if (!StatusStrg.Contains(tempStatus)) 
                                    StatusStrg.Add(tempStatus);
                            }
                            break;
                        case "Blank":
                            StatusStrg.Add("(STATUS = '' or STATUS is null)");
                            break;
                        // An empty item, such as one from a trailing comma, adds nothing.
                        case "":
                            break;
                        default:
                            // Any other item is read as "Word (n)": the number is the text between
                            // the first "(" and the final character. For example, 'Rejected (3)'
                            // gives 3. The item is kept only when the number is non-zero and at
                            // most level.
                            int iStart = _status.IndexOf("(") + 1;
                            int iEnd = Extensions.ToInt(_status.Substring(iStart, _status.Length - iStart - 1));
                            if (iEnd != 0)
                            {
                                string tempStatus = "(STATUS = '" + _status.Replace("'", "''") + "')";
                                if (iEnd <= level) 
                                {
                                    if (!StatusStrg.Contains(tempStatus))
                                        StatusStrg.Add(tempStatus);
                                }

                            }
                            break;
                    }
                }
                // When no item produced a condition, no status filter is added at all, so the
                // update covers every row the other filters select.
                if (StatusStrg.Count > 0)
                {
                    string joinedStatus = string.Join(" or ", StatusStrg);
                    joinedStatus = string.Format("( {0} )", joinedStatus);
                    Where.Add(joinedStatus);
                }
                string Where2 = JoinQuery(Where);
                // Only settled days are updated: rows with both TIMEIN and TIMEOUT, rows with a
                // non-empty LV, or rows with no times, empty LV and empty ODD.
                sqlQuery = "update {0} " +
                  "set {1} {2} and ((TIMEIN is not null and TIMEOUT is not null) or (LV <> '') or (ODD = '' and LV = '' and TIMEIN is null and TIMEOUT is null))";
                sqlQuery = string.Format(sqlQuery, TableName, setClause, Where2);
            }
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sqlQuery, GetDictionary(Params2, Params));
        }
        #endregion




    /// <summary>
    /// Deletes time-sheet rows dated after the employee's termination date. The deletion can be
    /// limited to a date window and to rows without a status.
    /// </summary>
    public int DeleteTerminated(
        DateTime? dateFrom = null, 
        DateTime? dateTo = null, 
        bool blankStatusOnly = false
    ){

        // Only the first word of TableName is used, which drops any alias after it.
        var query = "delete from " + 
            TableName.Split(' ').ElementAt(0).ToString() + 
            " where ";


        // The window applies only when both ends are given. If either end is null, all dates are
        // considered.
        query += (dateFrom != null && dateTo != null) ?
            string.Format("date >= '{0:yyyy-MM-dd}' and date <= '{1:yyyy-MM-dd}' and ",
            dateFrom.Value, dateTo.Value) :
            string.Empty;

        // The correlated subquery refers to the table as brirenex_trans. Employees without a
        // termination date give null, so the comparison never holds and their rows are kept.
        query += "date > (select e.termination_date from employee e where e.emp_no = brirenex_trans.emp_no and e.termination_date is not null) ";

        // isnull makes a null status and an empty status count the same.
        query += (blankStatusOnly) ? "and isnull(status,'') = '' " : string.Empty;

        return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(query, (Dictionary<string, object>)null);
    }

        public int AddColumnWithName(string columnName)
        {
            // Returns 1 whenever the statement doesn't throw, whatever the database reports.
            var query = "alter table BRIRENEX_TRANS add column "+columnName +" double(2)";
            DbHelperFactory.Instance(DbConnToken)
                           .ExecuteScalar(query, (Dictionary<string, object>)null);
            return 1;
        }
    }
}
