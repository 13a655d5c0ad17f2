/*
 * Builds a leave summary for the session's query range and binds it to reportGridView, optionally
 * as an Excel download. ExportToExcel drives it: it turns off paging, sets the Excel headers when
 * asked, fills the two labels, then binds the leave code grid and the report. BindDataList loads
 * categories, employees, category/scheme pairs, leave codes and year-end leave transactions
 * through DbConn. It pivots each category and scheme into one row per employee with a column per
 * leave code, then flattens the pivots into one string table of title, header, employee and spacer
 * rows. reportGridView_RowDataBound shades the header rows and spans the title and spacer rows.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Infragistics.WebUI.UltraWebGrid;

namespace Lorrerex.eSolution.eLeave.Report
{
    public partial class LeaveSummaryControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Connection to the company database named by the session's DbToken. OpenDB creates it on
        /// demand, and CloseDB closes it and sets it to null, so an OpenDB after a CloseDB starts
        /// with a new instance.
        /// </summary>
        protected Lorrerex.DbUtil.DbConnect DbConn;
        /// <summary>
        /// Second connection, opened by OpenCrossDB against the database of a named company and
        /// built from app settings. CloseCrossDB closes and clears it, so it can be open alongside
        /// DbConn.
        /// </summary>
        protected Lorrerex.DbUtil.DbConnect CrossDbConn;

        /// <summary>
        /// Binds nothing on first load or on postback. The labels and both grids stay empty until
        /// ExportToExcel is called.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
            }
        }

        /// <summary>
        /// Entry point for the report. When bResult is true the response becomes an Excel
        /// attachment; when false the same grid renders in the page. In both cases paging is turned
        /// off and both grids are rebound. BindLeaveCodeList closes DbConn when it is done, and
        /// BindDataList then opens a fresh one.
        /// </summary>
        public void ExportToExcel(bool bResult)
        {
            // Paging has to be off before BindDataList calls DataBind, or only the first page of
            // rows would be rendered or exported.
            reportGridView.AllowPaging = false;
            if (bResult)
            {
                // The Excel content type and an attachment disposition make the browser save the
                // rendered grid HTML as LeaveSummary.xls.
                Response.ContentType = "application/vnd.ms-excel"; //get the response as an EXCEL file
                Response.AddHeader("Content-Disposition", "attachment;filename=LeaveSummary.xls");  

                // Clears the grid's CSS class and forces the header text to black, so the exported
                // sheet shows plain headers without the page's styles.
                reportGridView.CssClass = "";
                reportGridView.HeaderStyle.ForeColor = System.Drawing.Color.Black;
            }

            // The start and end values appear exactly as the strings held in the session query,
            // with no reformatting.
            lblTimeRange.Text = "Leave Date : " + ELeaveSession.QueryParameter.Date_Start + " - " + ELeaveSession.QueryParameter.Date_End;
            // Uses the server clock: the short date in the server culture, followed by a 24-hour
            // time.
            lblPrintTime.Text = "Print Date/Time : " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("HH:mm:ss");

            BindLeaveCodeList();
            BindDataList();
        }

        //get leave code list
        private void BindLeaveCodeList()
        {
            // Fills clGridView with the leave codes that have no company and no scheme and whose
            // elvflag is not 1, sorted by code. The grid is bound only if OpenTable produced the
            // table. A failed query leaves clGridView as it was and shows no message.
            OpenDB();
            string sCondition = "select code,[desc] from code "
                                         + " where category='LEA' "
                                         + " AND (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) "
                                         + " AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) "
                                         + " and elvflag <> 1 " 
                                         + " order by code";
            bool bResult = DbConn.OpenTable(sCondition, "LeaveCodeTable");
            if (DbConn.dbDataSet.Tables["LeaveCodeTable"] != null)
            {
                clGridView.DataSource = DbConn.dbDataSet.Tables["LeaveCodeTable"];
                clGridView.DataBind();
            }
            // Closing here sets DbConn to null, so the OpenDB in BindDataList creates a new
            // connection.
            CloseDB();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b. A null value passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        //new, for write data into the data table for display.
        private void BindDataList()
        {
            // Any exception thrown in this block, such as a failed Convert call, is swallowed by
            // the empty catch. The report grid then keeps its previous binding and no message is
            // shown. Query failures are handled apart from this: each one shows DbConn.ErrMsg,
            // closes the connection and returns.
            try
            {
                // This employee column is used twice: in the SQL filter, and in the in-memory
                // check that an employee belongs to the category being printed.
                string FilterBy = "category_code";
                string CategoryType = "CAT";
                // IsEntry is a comma-separated list. Quotes are escaped first, then each comma
                // becomes ',' so that inside in ( '...' ) the value A,B yields in ( 'A','B' ).
                string sEntryType = EscapeSql(LoginSession.IsEntry).Replace(",", "','");

                OpenDB();
                string strTableName_Filter = "FilterCodeTable";
                // Loads every category code with its description. Each category becomes one
                // section of the report, unless a single category was requested.
                string sCondition = "select code,[desc] from code where category='" + CategoryType + "'";
                bool bResult = DbConn.OpenTable(sCondition, strTableName_Filter);
                if (!bResult)
                {
                    // On a failed query the error text is shown through MsgBox, the connection is
                    // closed, and the method returns before the report is bound.
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                DataTable FilterTable = DbConn.dbDataSet.Tables[strTableName_Filter];

                // First day of the current month, written into the SQL as MM/dd/yyyy. Employees
                // whose TERMINATION_DATE falls before it are left out, so anyone leaving on or
                // after the first of this month still appears.
                DateTime dtToday = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 01);

                string strTableName_Employee = "EmployeeTable";
                string sFilterCondition = String.Empty;
                // Selects employees whose names fall between Emp_Start and Emp_End inclusive,
                // ordered by name. {0} is a placeholder that string.Format fills below with the
                // access and category clauses, or with nothing.
                sCondition = "select emp_no,emp_name,leave_scheme," + FilterBy + ",location_code from employee e where emp_name >= '"
                                                + ELeaveSession.QueryParameter.Emp_Start.Replace("'","''") + "' and emp_name <= '" + ELeaveSession.QueryParameter.Emp_End.Replace("'", "''")
                                                + "' and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + dtToday.ToString("MM/dd/yyyy") 
                                                + "') {0} order by emp_name";

                //filter by entry/sup access
                if (LoginSession.ELeaveAccess.Equals("entry", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Entry users see only employees whose applystp is in their IsEntry list. Sup
                    // users, in the next branch, see only employees whose SUPERVISOR_CODE is their
                    // own EmpNo. Any other access level adds no clause.
                    sFilterCondition += " and applystp in ( '" + sEntryType + "') ";
                }
                else if (LoginSession.ELeaveAccess.Equals("sup", StringComparison.CurrentCultureIgnoreCase))
                {
                    sFilterCondition += " and SUPERVISOR_CODE='" + EscapeSql(LoginSession.EmpNo) + "' ";
                }

                // A null or empty CategoryCode adds no clause, so employees of every category are
                // loaded.
                if(!string.IsNullOrEmpty(ELeaveSession.QueryParameter.CategoryCode) )
                {
                    sFilterCondition += " and " + FilterBy + " = '" + EscapeSql(ELeaveSession.QueryParameter.CategoryCode) + "' ";
                }

                // Replaces {0} with the collected clauses, or with an empty string when there are
                // none. sFilterCondition itself is kept and extended for the transaction query.
                sCondition = string.Format(sCondition, sFilterCondition);

                bResult = DbConn.OpenTable(sCondition, strTableName_Employee);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                DataTable EmpTable = DbConn.dbDataSet.Tables[strTableName_Employee];

                strTableName_Filter = "LeaveSchemeTable";
                // Selects the distinct category/scheme pairs across all employees, not only the
                // filtered ones. A pair whose employees were all filtered out yields an empty
                // pivot and prints nothing.
                sCondition = "select category_code,leave_scheme from employee group by category_code,leave_scheme order by category_code,leave_scheme";
                bResult = DbConn.OpenTable(sCondition, strTableName_Filter);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                DataTable LvSchTable = DbConn.dbDataSet.Tables[strTableName_Filter];

                strTableName_Filter = "LeaveCodeTable";
                // Uses the same code filter as BindLeaveCodeList, narrowed to
                // LeaveCode_Start..LeaveCode_End inclusive. It adds n2claim, mapcode and
                // ENABLENOTIFYOTHER, which decide below which scheme a code belongs to, which
                // column it is summed into, and which of the two passes handles it.
                sCondition = "select code,[desc],n2claim,mapcode,ENABLENOTIFYOTHER from code "
                                        + " where category='LEA' "
                                        + " AND (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) "
                                        + " AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) "
                                        + " and elvflag <> 1 " 
                                        + " and code>='"
                                        + EscapeSql(ELeaveSession.QueryParameter.LeaveCode_Start) + "' and code<='" + EscapeSql(ELeaveSession.QueryParameter.LeaveCode_End) 
                                        + "' order by code";
                bResult = DbConn.OpenTable(sCondition, strTableName_Filter);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                DataTable LvCodeTable = DbConn.dbDataSet.Tables[strTableName_Filter];

                strTableName_Filter = "LeaveBalanceTable";
                // Selects leave transactions whose fin_period equals the year of Date_End and
                // whose month is '12', joined to the shared LEA codes. They are limited to
                // employees in the same name range. An unparseable Date_End makes
                // Convert.ToDateTime throw, and the outer catch swallows it.
                sCondition = "select empcode,leave_code,fin_period,txtake,code.[desc] from emp_lvtx left join code on emp_lvtx.leave_code=  code.code "
                                        + "where code.category = 'LEA'  AND (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) "
                                        + "AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) " 
                                        + " and fin_period='" + Convert.ToDateTime(ELeaveSession.QueryParameter.Date_End).Year + "' and month = '12' and empcode in (select emp_no from employee where emp_name >= '"
                                        + ELeaveSession.QueryParameter.Emp_Start.Replace("'", "''") + "' and emp_name <= '"
                                        + ELeaveSession.QueryParameter.Emp_End.Replace("'", "''") + "' {0}) ";
                //filter by entry/sup access
                if (LoginSession.ELeaveAccess.Equals("entry", StringComparison.CurrentCultureIgnoreCase))
                {
                    // sFilterCondition still holds the clauses added for the employee query, so
                    // these appends repeat them. Repeating identical AND clauses selects the same
                    // rows, so the subquery keeps the employee query's filter.
                    sFilterCondition += " and applystp in ( '" + sEntryType + "') ";
                }
                else if (LoginSession.ELeaveAccess.Equals("sup", StringComparison.CurrentCultureIgnoreCase))
                {
                    sFilterCondition += " and SUPERVISOR_CODE='" + EscapeSql(LoginSession.EmpNo) + "' ";
                }

                if (!string.IsNullOrEmpty(ELeaveSession.QueryParameter.CategoryCode))
                {
                    sFilterCondition += " and " + FilterBy + " = '" + EscapeSql(ELeaveSession.QueryParameter.CategoryCode) + "'";
                }

                sCondition = string.Format(sCondition, sFilterCondition);

                bResult = DbConn.OpenTable(sCondition, strTableName_Filter);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                DataTable LvBalanceTable = DbConn.dbDataSet.Tables[strTableName_Filter];


                // The flattened output. It starts with three named string columns and is widened
                // later with numbered columns to fit the widest pivot. Title, header and employee
                // rows are told apart only by which cells are filled.
                DataTable displayTable = new DataTable();
                displayTable.Columns.Add("Emp No", typeof(string));
                displayTable.Columns.Add("Emp Name", typeof(string));
                displayTable.Columns.Add("Location Code", typeof(string));

                // Makes one section per category. If CategoryCode is set, only the category whose
                // trimmed code equals it is printed; a null or empty CategoryCode prints every
                // category.
                foreach (DataRow catRow in FilterTable.Rows)
                {
                    if (ELeaveSession.QueryParameter.CategoryCode != "")
                    {
                        if (ELeaveSession.QueryParameter.CategoryCode != null && catRow["code"].ToString().Trim() != ELeaveSession.QueryParameter.CategoryCode)
                        {
                            continue;
                        }
                    }

                    // Category title row: the description goes in the Emp No column and Emp Name
                    // stays empty, which makes reportGridView_RowDataBound span it across the row.
                    // It is added before schemes are looked up, so a category with no schemes
                    // still prints its title.
                    DataRow catRow_tmp = displayTable.NewRow();
                    catRow_tmp["Emp No"] = catRow["desc"].ToString().TrimEnd();
                    displayTable.Rows.Add(catRow_tmp);
                    //add the Employee class
                    DataRow[] EmpLvSchemeRows = LvSchTable.Select("category_code='" + catRow["code"] + "'");
                    if (EmpLvSchemeRows != null && EmpLvSchemeRows.Length > 0)
                    {
                        foreach (DataRow dr in EmpLvSchemeRows)
                        {
                            // Per-scheme pivot with one row per employee and one column per leave
                            // code or map code. It is built fresh for each scheme, so columns from
                            // other schemes never appear in it.
                            DataTable dTable = new DataTable();
                            dTable.Columns.Add("Emp No", typeof(string));
                            dTable.Columns.Add("Emp Name", typeof(string));
                            dTable.Columns.Add("Location Code", typeof(string));

                            //add the leave scheme, the data will be displayed in another table
                            DataRow[] lvschRows = LvCodeTable.Select("ENABLENOTIFYOTHER is null or ENABLENOTIFYOTHER <> 1");
                            foreach (DataRow lvschrow in lvschRows)
                            {
                                if (lvschrow["n2claim"] != null && lvschrow["n2claim"].ToString().TrimEnd() != "")
                                {
                                    string colName = lvschrow["n2claim"].ToString().Trim();
                                    if (colName == dr["Leave_Scheme"].ToString().Trim())
                                    {
                                        if (lvschrow["mapcode"] != null && lvschrow["mapcode"].ToString().Trim() != String.Empty)
                                        {
                                            // The Contains check stops a second code with the same
                                            // mapcode from adding that column again.
                                            if (!dTable.Columns.Contains(lvschrow["mapcode"].ToString().Trim()))
                                                dTable.Columns.Add(lvschrow["mapcode"].ToString().Trim());
                                        }
                                        else
                                            dTable.Columns.Add(lvschrow["code"].ToString().Trim());
                                    }
                                }
                                else
                                {
                                    // Codes with a blank n2claim get a column in every scheme's
                                    // pivot.
                                    if (lvschrow["mapcode"] != null && lvschrow["mapcode"].ToString().Trim() != String.Empty)
                                    {
                                        if (!dTable.Columns.Contains(lvschrow["mapcode"].ToString().Trim()))
                                            dTable.Columns.Add(lvschrow["mapcode"].ToString().Trim());
                                    }
                                    else
                                        dTable.Columns.Add(lvschrow["code"].ToString().Trim());
                                }
                            }
                             
                            // Sums each transaction into the pivot. A transaction is used only if
                            // its employee was loaded with this scheme, belongs to the current
                            // category, and has a leave code in the first-pass set; all others are
                            // skipped.
                            foreach (DataRow sRow in LvBalanceTable.Rows)
                            {
                                DataRow[] EmpRows = EmpTable.Select("emp_no='" + sRow["empcode"] + "' and leave_scheme='" + dr["Leave_Scheme"] + "'");
                                if (EmpRows == null || EmpRows.Length < 1)
                                    continue;

                                // Compares the employee's category_code with this section's code
                                // after TrimEnd on both. An employee of the same scheme in another
                                // category is handled in that category's section.
                                if (EmpRows[0][FilterBy].ToString().TrimEnd() != catRow["code"].ToString().TrimEnd())
                                {
                                    continue;
                                }

                                // The leave code must be in the range-filtered code table and not
                                // flagged as notify. Codes outside LeaveCode_Start..LeaveCode_End
                                // drop out here.
                                DataRow[] lvnameRows = LvCodeTable.Select("code='" + sRow["leave_code"] + "' and (ENABLENOTIFYOTHER is null or ENABLENOTIFYOTHER <> 1)");
                                if (lvnameRows == null || lvnameRows.Length <= 0)
                                    continue;
                                // scheme holds the code's n2claim. When it is set but differs from
                                // this section's scheme, the transaction is ignored in both
                                // branches below, matching the column that was never added.
                                string scheme = lvnameRows[0]["n2claim"].ToString().Trim();
                                // An employee has at most one pivot row: an existing row is added
                                // to, otherwise a new row is created.
                                DataRow[] LvNumRows = dTable.Select("[Emp No]='" + sRow["empcode"] + "'");
                                if (LvNumRows.Length > 0)//already exist one
                                {
                                    if (lvnameRows[0]["n2claim"] != null && lvnameRows[0]["n2claim"].ToString().TrimEnd() != "")
                                    {
                                        if (scheme == dr["Leave_Scheme"].ToString().Trim())
                                        {
                                            if (lvnameRows[0]["mapcode"] != null && lvnameRows[0]["mapcode"].ToString().Trim() != "")
                                            {
                                                // An empty or DBNull cell takes the value as it is.
                                                // Otherwise both values are parsed as doubles and
                                                // summed; for example a cell of 2 and a txtake of
                                                // 1.5 give 3.5.
                                                if (LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] != DBNull.Value
                                                    && LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()].ToString() != "")
                                                    LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] = Convert.ToDouble(LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()]) + Convert.ToDouble(sRow["txtake"].ToString());
                                                else
                                                    LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] = Convert.ToDouble(sRow["txtake"].ToString());
                                            }
                                            else
                                            {
                                                if (LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] != DBNull.Value
                                                    && LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()].ToString() != "")
                                                    LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] = Convert.ToDouble(LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()]) + Convert.ToDouble(sRow["txtake"].ToString());
                                                else
                                                    LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] = Convert.ToDouble(sRow["txtake"].ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (lvnameRows[0]["mapcode"] != null && lvnameRows[0]["mapcode"].ToString().Trim() != "")
                                        {
                                            if (LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] != DBNull.Value
                                                && LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()].ToString() != "")
                                                LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] = Convert.ToDouble(LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()]) + Convert.ToDouble(sRow["txtake"].ToString());
                                            else
                                                LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] = Convert.ToDouble(sRow["txtake"].ToString());
                                        }
                                        else
                                        {
                                            if (LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] != DBNull.Value && LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()].ToString() != "")
                                                LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] = Convert.ToDouble(LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()]) + Convert.ToDouble(sRow["txtake"].ToString());
                                            else
                                                LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] = Convert.ToDouble(sRow["txtake"].ToString());
                                        }
                                    }
                                }
                                else//no row for this employee yet
                                {
                                    if (lvnameRows[0]["n2claim"] != null && lvnameRows[0]["n2claim"].ToString().TrimEnd() != "")
                                    {
                                        if (scheme == dr["Leave_Scheme"].ToString().Trim())
                                        {
                                            if (lvnameRows[0]["mapcode"] != null && lvnameRows[0]["mapcode"].ToString().Trim() != "")
                                            {
                                                // New row for an n2claim code. Emp No and Emp Name
                                                // come from the transaction and the employee, and
                                                // Location Code stays empty.
                                                DataRow dTable_tmp = dTable.NewRow();
                                                dTable_tmp["Emp No"] = sRow["empcode"].ToString().TrimEnd();
                                                dTable_tmp["Emp Name"] = EmpRows[0]["emp_name"].ToString().TrimEnd();
                                                dTable_tmp[lvnameRows[0]["mapcode"].ToString().Trim()] = sRow["txtake"].ToString();
                                                dTable.Rows.Add(dTable_tmp);
                                            }
                                            else
                                            {
                                                DataRow dTable_tmp = dTable.NewRow();
                                                dTable_tmp["Emp No"] = sRow["empcode"].ToString().TrimEnd();
                                                dTable_tmp["Emp Name"] = EmpRows[0]["emp_name"].ToString().TrimEnd();
                                                dTable_tmp[lvnameRows[0]["code"].ToString().Trim()] = sRow["txtake"].ToString();
                                                dTable.Rows.Add(dTable_tmp);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (lvnameRows[0]["mapcode"] != null && lvnameRows[0]["mapcode"].ToString().Trim() != "")
                                        {
                                            // For codes with a blank n2claim, the location is also
                                            // filled, looked up by employee number alone.
                                            DataRow dTable_tmp = dTable.NewRow();
                                            DataRow[] EmpRow = EmpTable.Select("EMP_NO='" + sRow["empcode"] + "'");
                                            if (EmpRow != null && EmpRow.Length > 0)
                                                dTable_tmp["Location Code"] = EmpRow[0]["LOCATION_CODE"].ToString().TrimEnd();
                                            dTable_tmp["Emp No"] = sRow["empcode"].ToString().TrimEnd();
                                            dTable_tmp["Emp Name"] = EmpRows[0]["emp_name"].ToString().TrimEnd();
                                            dTable_tmp[lvnameRows[0]["mapcode"].ToString().Trim()] = sRow["txtake"].ToString();
                                            dTable.Rows.Add(dTable_tmp);
                                        }
                                        else
                                        {
                                            DataRow dTable_tmp = dTable.NewRow();
                                            DataRow[] EmpRow = EmpTable.Select("EMP_NO='" + sRow["empcode"] + "'");
                                            if(EmpRow!=null && EmpRow.Length > 0)
                                                dTable_tmp["Location Code"] = EmpRow[0]["LOCATION_CODE"].ToString().TrimEnd();
                                            dTable_tmp["Emp No"] = sRow["empcode"].ToString().TrimEnd();
                                            dTable_tmp["Emp Name"] = EmpRows[0]["emp_name"].ToString().TrimEnd();
                                            dTable_tmp[lvnameRows[0]["code"].ToString().Trim()] = sRow["txtake"].ToString();
                                            dTable.Rows.Add(dTable_tmp);
                                        }
                                    }
                                }
                            }

                            // The total column is added after the first pass and before the notify
                            // columns, so the total covers only first-pass leave.
                            dTable.Columns.Add("Total Leave for Year", typeof(string));

                            // The scheme title row, with the scheme name in Emp Name, is added
                            // only when the first pass produced rows. Employees found only by the
                            // notify pass still print, but without this title.
                            if (dTable.Rows.Count > 0)
                            {
                                DataRow dTable_tmp = displayTable.NewRow();
                                dTable_tmp["Emp Name"] = dr["Leave_Scheme"].ToString().TrimEnd();
                                displayTable.Rows.Add(dTable_tmp);
                                //total leave for the row
                                for (int i = 0; i < dTable.Rows.Count; i++)
                                {
                                    // For each employee, every empty cell in the row becomes 0.
                                    // The values from column index 3 onward, past Emp No, Emp Name
                                    // and Location Code, are then summed; for example AL 3.5 and
                                    // SL 1 give 4.5. The total column was just zeroed, so it adds
                                    // nothing before it is overwritten.
                                    double total = 0;

                                    for (int j = 0; j < dTable.Columns.Count; j++)
                                    {
                                        if (dTable.Rows[i][j] == DBNull.Value && dTable.Rows[i][j].ToString().Trim() == "")
                                            dTable.Rows[i][j] = 0;
                                        if (j >= 3)
                                        {
                                            if (dTable.Rows[i][j] != DBNull.Value && dTable.Rows[i][j].ToString() != "")
                                                total += Convert.ToDouble(dTable.Rows[i][j].ToString());
                                        }
                                    }

                                    dTable.Rows[i]["Total Leave for Year"] = total;
                                }
                            }

                            //add the agreement leave
                            DataRow[] notifyLvschRows = LvCodeTable.Select("ENABLENOTIFYOTHER = 1");
                            foreach (DataRow lvschrow in notifyLvschRows)
                            {
                                if (lvschrow["n2claim"] != null && lvschrow["n2claim"].ToString().TrimEnd() != "")
                                {
                                    string colName = lvschrow["n2claim"].ToString().Trim();
                                    if (colName == dr["Leave_Scheme"].ToString().Trim())
                                    {
                                        if (lvschrow["mapcode"] != null && lvschrow["mapcode"].ToString().Trim() != String.Empty)
                                        {
                                            if (!dTable.Columns.Contains(lvschrow["mapcode"].ToString().Trim()))
                                                dTable.Columns.Add(lvschrow["mapcode"].ToString().Trim());
                                        }
                                        else
                                            dTable.Columns.Add(lvschrow["code"].ToString().Trim());
                                    }
                                }
                                else
                                {
                                    if (lvschrow["mapcode"] != null && lvschrow["mapcode"].ToString().Trim() != String.Empty)
                                    {
                                        if (!dTable.Columns.Contains(lvschrow["mapcode"].ToString().Trim()))
                                            dTable.Columns.Add(lvschrow["mapcode"].ToString().Trim());
                                    }
                                    else
                                        dTable.Columns.Add(lvschrow["code"].ToString().Trim());
                                }
                            }
                            // Sums the notify-code transactions the same way as the first pass.
                            // Cells filled in this pass are neither zero-filled nor totalled, and
                            // new rows created here get no Location Code.
                            foreach (DataRow sRow in LvBalanceTable.Rows)
                            {
                                DataRow[] EmpRows = EmpTable.Select("emp_no='" + sRow["empcode"] + "' and leave_scheme='" + dr["Leave_Scheme"] + "'");
                                if (EmpRows == null || EmpRows.Length < 1)
                                    continue;

                                if (EmpRows[0][FilterBy].ToString().TrimEnd() != catRow["code"].ToString().TrimEnd())
                                {
                                    continue;
                                }

                                // Only notify-flagged codes in the range qualify in this pass, so
                                // each transaction is counted in at most one of the two passes.
                                DataRow[] lvnameRows = LvCodeTable.Select("code='" + sRow["leave_code"] + "' and ENABLENOTIFYOTHER = 1");
                                if (lvnameRows == null || lvnameRows.Length <= 0)
                                    continue;
                                string scheme = lvnameRows[0]["n2claim"].ToString().Trim();
                                DataRow[] LvNumRows = dTable.Select("[Emp No]='" + sRow["empcode"] + "'");
                                if (LvNumRows.Length > 0)//already exist one
                                {
                                    if (lvnameRows[0]["n2claim"] != null && lvnameRows[0]["n2claim"].ToString().TrimEnd() != "")
                                    {
                                        if (scheme == dr["Leave_Scheme"].ToString().Trim())
                                        {
                                            if (lvnameRows[0]["mapcode"] != null && lvnameRows[0]["mapcode"].ToString().Trim() != "")
                                            {
                                                if (LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] != DBNull.Value
                                                    && LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()].ToString() != "")
                                                    LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] = Convert.ToDouble(LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()]) + Convert.ToDouble(sRow["txtake"].ToString());
                                                else
                                                    LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] = Convert.ToDouble(sRow["txtake"].ToString());
                                            }
                                            else
                                            {
                                                if (LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] != DBNull.Value
                                                    && LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()].ToString() != "")
                                                    LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] = Convert.ToDouble(LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()]) + Convert.ToDouble(sRow["txtake"].ToString());
                                                else
                                                    LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] = Convert.ToDouble(sRow["txtake"].ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (lvnameRows[0]["mapcode"] != null && lvnameRows[0]["mapcode"].ToString().Trim() != "")
                                        {
                                            if (LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] != DBNull.Value
                                                && LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()].ToString() != "")
                                                LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] = Convert.ToDouble(LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()]) + Convert.ToDouble(sRow["txtake"].ToString());
                                            else
                                                LvNumRows[0][lvnameRows[0]["mapcode"].ToString().Trim()] = Convert.ToDouble(sRow["txtake"].ToString());
                                        }
                                        else
                                        {
                                            if (LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] != DBNull.Value && LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()].ToString() != "")
                                                LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] = Convert.ToDouble(LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()]) + Convert.ToDouble(sRow["txtake"].ToString());
                                            else
                                                LvNumRows[0][lvnameRows[0]["code"].ToString().Trim()] = Convert.ToDouble(sRow["txtake"].ToString());
                                        }
                                    }
                                }
                                else//no row for this employee yet
                                {
                                    if (lvnameRows[0]["n2claim"] != null && lvnameRows[0]["n2claim"].ToString().TrimEnd() != "")
                                    {
                                        if (scheme == dr["Leave_Scheme"].ToString().Trim())
                                        {
                                            if (lvnameRows[0]["mapcode"] != null && lvnameRows[0]["mapcode"].ToString().Trim() != "")
                                            {
                                                DataRow dTable_tmp = dTable.NewRow();
                                                dTable_tmp["Emp No"] = sRow["empcode"].ToString().TrimEnd();
                                                dTable_tmp["Emp Name"] = EmpRows[0]["emp_name"].ToString().TrimEnd();
                                                dTable_tmp[lvnameRows[0]["mapcode"].ToString().Trim()] = sRow["txtake"].ToString();
                                                dTable.Rows.Add(dTable_tmp);
                                            }
                                            else
                                            {
                                                DataRow dTable_tmp = dTable.NewRow();
                                                dTable_tmp["Emp No"] = sRow["empcode"].ToString().TrimEnd();
                                                dTable_tmp["Emp Name"] = EmpRows[0]["emp_name"].ToString().TrimEnd();
                                                dTable_tmp[lvnameRows[0]["code"].ToString().Trim()] = sRow["txtake"].ToString();
                                                dTable.Rows.Add(dTable_tmp);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (lvnameRows[0]["mapcode"] != null && lvnameRows[0]["mapcode"].ToString().Trim() != "")
                                        {
                                            DataRow dTable_tmp = dTable.NewRow();
                                            dTable_tmp["Emp No"] = sRow["empcode"].ToString().TrimEnd();
                                            dTable_tmp["Emp Name"] = EmpRows[0]["emp_name"].ToString().TrimEnd();
                                            dTable_tmp[lvnameRows[0]["mapcode"].ToString().Trim()] = sRow["txtake"].ToString();
                                            dTable.Rows.Add(dTable_tmp);
                                        }
                                        else
                                        {
                                            DataRow dTable_tmp = dTable.NewRow();
                                            dTable_tmp["Emp No"] = sRow["empcode"].ToString().TrimEnd();
                                            dTable_tmp["Emp Name"] = EmpRows[0]["emp_name"].ToString().TrimEnd();
                                            dTable_tmp[lvnameRows[0]["code"].ToString().Trim()] = sRow["txtake"].ToString();
                                            dTable.Rows.Add(dTable_tmp);
                                        }
                                    }
                                }
                            }
                            //-------------------------------------------------------------------
                            dTable.DefaultView.Sort = "[Emp Name] asc";
                            dTable.AcceptChanges();
                            // The sorted DataView is copied with ToTable, and the copy replaces
                            // dTable. The copy loops below therefore read employees in name order.
                            DataView dv = new DataView(dTable);
                            dv.Sort = "[Emp Name] asc";
                            dTable = dv.ToTable();
                            // A scheme with no employee rows after both passes adds nothing to
                            // displayTable.
                            if (dv.Count > 0)
                            {
                                // Grows displayTable to fit this pivot by adding numbered columns
                                // from its current count up to and including dTable's count. For
                                // example, 3 columns and a 6-column pivot add columns 3 to 6,
                                // giving 7. Later, narrower pivots leave the extra cells empty.
                                if (dTable.Columns.Count > displayTable.Columns.Count)
                                {
                                    int numColumns = dTable.Columns.Count - displayTable.Columns.Count;
                                    for (int i = displayTable.Columns.Count; i <= dTable.Columns.Count; i++)
                                    {
                                        displayTable.Columns.Add(i.ToString());
                                    }
                                }

                                // Header row holding the pivot's column names by position. It
                                // starts with Emp No, which reportGridView_RowDataBound checks to
                                // shade the row.
                                DataRow drRowAdd = displayTable.NewRow();
                                for (int p = 0; p < dTable.Columns.Count; p++)
                                {
                                    drRowAdd[p] = dTable.Columns[p].ColumnName;
                                }
                                displayTable.Rows.Add(drRowAdd);

                                // Employee rows are copied cell by cell by position, so pivot
                                // column names need not match displayTable's column names.
                                for (int q = 0; q < dTable.Rows.Count; q++)
                                {
                                    DataRow dTable_tmp = displayTable.NewRow();
                                    for (int l = 0; l < dTable.Columns.Count; l++)
                                    {
                                        dTable_tmp[l] = dTable.Rows[q][l];
                                    }
                                    displayTable.Rows.Add(dTable_tmp);
                                }
                                // Empty spacer row after each scheme block. Its Emp Name cell is
                                // empty, so the row is spanned into one blank cell.
                                DataRow spaceDR = displayTable.NewRow();
                                displayTable.Rows.Add(spaceDR);
                            }
                            //-------------------------------------------------------------------
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                // Bound once, after every category has been processed. Any earlier exception skips
                // this bind.
                reportGridView.DataSource = displayTable;
                reportGridView.DataBind();
            }
            catch { }
        }

        /// <summary>
        /// Styles each rendered data row by its content, since displayTable has no column that
        /// marks the row type.
        /// </summary>
        protected void reportGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // GridView renders an empty bound cell as &nbsp;, so that text is checked below
                // along with null and blank.
                string strCategory = e.Row.Cells[0].Text;
                string strEmpname = e.Row.Cells[1].Text;
                // Header rows copied from the pivots start with the text Emp No and get a grey
                // background.
                if (strCategory != null && strCategory.Trim() != "" && strCategory == "Emp No")
                {
                    e.Row.Style.Add("background-color", "#dddddd");
                }

                // Excel's text number format on the first cell keeps values such as employee
                // numbers from being converted to numbers when the page is opened as a sheet.
                e.Row.Cells[0].Attributes.Add("style", "vnd.ms-excel.numberformat: @");

                // Rows with no Emp Name are category titles and spacers. Scheme title rows have
                // the scheme name in Emp Name, so they keep their separate cells.
                if (strEmpname == null || strEmpname.TrimEnd() == "" || strEmpname == "&nbsp;") 
                {
                    // Setting ColumnSpan to the cell count and hiding the other cells makes the
                    // first cell cover the whole row.
                    e.Row.Cells[0].ColumnSpan = e.Row.Cells.Count;
                    for (int i = 1; i < e.Row.Cells.Count; i++)
                    {
                        e.Row.Cells[i].Visible = false;
                    }
                }
            }
        }
        //database connection
        protected void OpenDB()
        {
            // Reuses the existing DbConn or creates one, then opens it with the DbToken stored in
            // Session.
            if (DbConn == null)
                DbConn = new DbConnect();
            //Session will be from COMPANY DB
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }
        /// <summary>
        /// Closes DbConn if present and always sets it to null, so a second call does nothing more.
        /// </summary>
        protected void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
            DbConn = null;
        }

        //database connection
        protected bool OpenCrossDB(string sOCompany)
        {
            //Advance DbToken
            DbToken toCompany_Advance = new DbToken();
            // Builds a DbToken for the company named by sOCompany from app settings and opens
            // CrossDbConn with it. The debug settings are copied first when present.
            if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                toCompany_Advance.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
            if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                toCompany_Advance.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();

            // userInfo starts as the decrypted session login pair. It is replaced by
            // AccessUtil.GetAccessInfo when both DBUserFilePath and DBUser are configured. The
            // connection cases below take their credentials from the session or from settings
            // directly.
            string[] userInfo = new string[2];
            userInfo[0] = new AESEncryption().DecryptString(LoginSession.LoginUserInfo);
            userInfo[1] = new AESEncryption().DecryptString(LoginSession.LoginPasswordInfo);

            if (System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"] != null
                && System.Configuration.ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil au = new AccessUtil();
                userInfo = au.GetAccessInfo(System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim()
                                            , System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"].ToString()
                                            , sOCompany
                                            , System.Configuration.ConfigurationManager.AppSettings["DBUser"].ToString());
            }
            // Uses the global AdvDBRoot setting unless a key of the form <company>-AdvDBRoot is
            // present, in which case that key wins.
            string AdvDBRoot = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
            if (System.Configuration.ConfigurationManager.AppSettings[sOCompany + "-AdvDBRoot"] != null)
                AdvDBRoot = System.Configuration.ConfigurationManager.AppSettings[sOCompany + "-AdvDBRoot"].ToString();

            // ConnectionType picks the provider. ADS and ADSOLEDB point at
            // <root>\Company\<company>\<company>.add with the session's decrypted login. SQL uses
            // the configured server, the company name as database, and credentials from settings.
            // Any other value leaves the server, database and credentials unset.
            switch (System.Configuration.ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim())
            {
                case "ADS":
                    toCompany_Advance.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    toCompany_Advance.Database = AdvDBRoot + "\\Company\\" + sOCompany + "\\" + sOCompany + ".add";

                    toCompany_Advance.User = new AESEncryption().DecryptString(LoginSession.LoginUserInfo);
                    toCompany_Advance.Id = new AESEncryption().DecryptString(LoginSession.LoginPasswordInfo);
                    toCompany_Advance.DbSource = DataSource.ADS;
                    break;
                case "ADSOLEDB":
                    toCompany_Advance.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    toCompany_Advance.Database = AdvDBRoot + "\\Company\\" + sOCompany + "\\" + sOCompany + ".add";

                    toCompany_Advance.User = new AESEncryption().DecryptString(LoginSession.LoginUserInfo);
                    toCompany_Advance.Id = new AESEncryption().DecryptString(LoginSession.LoginPasswordInfo);
                    toCompany_Advance.DbSource = DataSource.ADSOLEDB;
                    break;
                case "SQL":
                    toCompany_Advance.Server = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    toCompany_Advance.Database = sOCompany;

                    toCompany_Advance.User = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                    toCompany_Advance.Id = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
                    toCompany_Advance.DbSource = DataSource.SQL;
                    break;
                default:
                    break;
            }

            // Reuses CrossDbConn if it already exists. The method returns true whatever
            // OpenConnection did.
            if (CrossDbConn == null)
                CrossDbConn = new DbConnect();
            CrossDbConn.OpenConnection(toCompany_Advance);

            return true;
        }
        /// <summary>
        /// Closes CrossDbConn if present and sets it to null, in the same way as CloseDB.
        /// </summary>
        protected void CloseCrossDB()
        {
            if (CrossDbConn != null)
                CrossDbConn.CloseConnection();
            CrossDbConn = null;
        }
    }
}
