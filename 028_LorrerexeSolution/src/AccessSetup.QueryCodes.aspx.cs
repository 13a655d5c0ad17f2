/*
 * Supplies the query-code list for the access setup page and caches it in ViewState, so later
 * calls on the same page reuse it instead of querying again. On SQL Server it lists shared query
 * reports that have detail rows; on other databases it lists the distinct codes in QUERY.
 */
using System;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using System.Web;
using Lorrerex.DbUtil;
using System.Resources;
using Lorrerex.eSolution.Core;

namespace Lorrerex.eSolution
{
    public partial class AccessSetup : Lorrerex.eSolution.Core.BasePage
    {
        private string sViewStateQueryCodeTable;

        private DataTable GetQueryCodeTable()
        {
            if (ViewState[sViewStateQueryCodeTable] != null)
            {
                return (ViewState[sViewStateQueryCodeTable] as DataTable);
            }

            string sTable = "QueryCodeTable";

            // 共用報表下的所有
            OpenDB();
            // Both queries alias their columns to CODE and NAME, so callers get the same table
            // shape on either database.
            string sSQL = DbConn.DbSource.Equals(DatabaseType.SQLServer) ? "select ReportName as CODE, ReportName as NAME from ReportMain where ReportId in (select distinct ReportId from ReportDetail) and ReportType='Q' and IsShared=1" : "select distinct CODE, CODE as NAME from QUERY";

            bool bSuccess = DbConn.OpenTable(sSQL, false, sTable);

            DataSet dbTable = DbConn.dbDataSet;
            CloseDB();
            if (!bSuccess)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                // On failure the error is shown and null is returned. Nothing is cached, so the
                // next call queries the database again.
                return null;
            }
            else {
                ViewState[sViewStateQueryCodeTable] = dbTable.Tables[sTable];
                return (dbTable.Tables[sTable]);
            }
        }
    }
}
