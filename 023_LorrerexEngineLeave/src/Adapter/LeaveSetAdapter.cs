/*
 * Reads and writes rows of the LEAVESET table and picks the leave-setting rows that apply to an
 * employee. Each public operation fills a Parameter, then GenerateQuery turns its set Query fields
 * into a column list, a value list or an AND-joined filter. GenerateQuery also fills the shared
 * parameter dictionary, and the statement runs through DbConn. GetEntpQuery runs Open through
 * GetEntpTable, which steps from the most specific company-and-scheme filter down to the default
 * rows until one returns data. Every public method opens the connection first and closes it before
 * each return, and reports failure as false with ErrMsg set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave.Class;

namespace Lorrerex.Engine.Leave.Adapter
{

    public class LeaveSetAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name used in every generated statement and in each error message.
        /// </summary>
        private string sTable = "LEAVESET";

        /// <summary>
        /// Filter and value holder, where a field counts as unset when it is empty, 0 for Id, or
        /// -999 for the other ints. GenerateQuery skips unset fields, so a default Query adds no
        /// criteria and no columns.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// Used as a filter only when opening or deleting, and as the row key in Update; it is
            /// never written as a column value.
            /// </summary>
            public int Id = default(int);
            public string Period = string.Empty;
            public string StartDate = string.Empty;
            public string EndDate = string.Empty;
            /// <summary>
            /// A date that must fall between START_DATE and END_DATE inclusive; applied only for
            /// OPEN and inlined as a quoted literal.
            /// </summary>
            public string inDate = string.Empty;
            /// <summary>
            /// The literal "NULL" here, in LeaveScheme and in LeaveCode, matches a null or empty
            /// column when reading. On insert it writes an empty string, and on update it adds
            /// nothing.
            /// </summary>
            public string CompanyCode = string.Empty;
            public string LeaveScheme = string.Empty;
            public string LeaveCode = string.Empty;
            /// <summary>
            /// Only "NOTNULL" has an effect, and only when reading: it keeps rows where the scheme
            /// or the company code is non-empty.
            /// </summary>
            public string CompSchem = string.Empty;
            public string MethodCA = string.Empty;
            /// <summary>
            /// -999 marks unset here and in the Init fields, so -999 itself can never be filtered
            /// on or stored.
            /// </summary>
            public int CutOffDate = -999;
            public string CutOffQuery = string.Empty;
            public string LeaveEnt = string.Empty;
            public string ProrateMethod = string.Empty;
            public string CurrentMethod = string.Empty;
            public string Category = string.Empty;
            public string Alternate = string.Empty;
            public int InitCF = -999;
            public int InitAdju = -999;
            public int InitDay = -999;
            public int InitRound = -999;
        }

        public class Parameter
        {
            public Field Field = Field.All;
            /// <summary>
            /// Left unset, this is OrderBy.Period because that member is 0, so Open sorts by period
            /// by default.
            /// </summary>
            public LeaveSetAdapter.OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// ALL and Period are aliases of All and PERIOD. EMPNO selects the EMPCODE column.
        /// </summary>
        public enum Field
        {
            All = 0,
            EMPNO = 1,
            PERIOD = 2,
            PeriodStartDate = 3,
            ALL = All,
            Period = PERIOD
        }

        public enum OrderBy
        {
            Period = 0,
            PeriodDesc = 1
        }

        /// <summary>
        /// Selects rows into dtLeaveSet using the Query filters, the chosen column set and the sort
        /// order. It returns false with ErrMsg set if the filter cannot be built, the read fails or
        /// an exception occurs.
        /// </summary>
        public bool Open(ref DataTable dtLeaveSet, LeaveSetAdapter.Parameter prmLeaveSet)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sView = ""; string sQuery = "";
                // The local sView receives the filter text through GenerateQuery's sQuery
                // parameter, so the variable names are crossed here. With no criteria the filter
                // is empty and every row is returned.
                if (!this.GenerateQuery(this.DbConn, prmLeaveSet, "OPEN", ref sQuery, ref sView, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Open " + this.sTable + ".#AdpLeaveset0062";
                    this.CloseDB();
                    return false;
                }

                if (sView.Trim() != "") sView = " WHERE " + sView + " ";

                // Any Field value outside the three handled cases keeps the full column list.
                string Selection = "*";
                if (prmLeaveSet.Field != Field.All)
                {
                    switch (prmLeaveSet.Field)
                    {
                        case Field.EMPNO:
                            Selection = "EMPCODE";
                            break;

                        case Field.PERIOD:
                            Selection = "PERIOD";
                            break;

                        case Field.PeriodStartDate:
                            Selection = "PERIOD,START_DATE,END_DATE";
                            break;
                    }
                }

                // Values other than the two known members leave no ORDER BY, so row order is then
                // up to the database.
                string sOrderBy = " ";
                if (prmLeaveSet.OrderBy == LeaveSetAdapter.OrderBy.Period)
                {
                    sOrderBy = " order by Period ";
                }
                else if (prmLeaveSet.OrderBy == LeaveSetAdapter.OrderBy.PeriodDesc)
                    sOrderBy = " order by Period desc ";

                // Example: Field.PERIOD with a Period filter and the default order gives select
                // PERIOD from LEAVESET  WHERE <filter>   order by Period.
                string sSQLSTMT = "select {0} from {1} {2} {3}";
                sSQLSTMT = string.Format(sSQLSTMT, Selection, this.sTable, sView, sOrderBy);

                bool bRetVal = DbConn.OpenTable(sSQLSTMT, ref dtLeaveSet, dnParam);
                if (!bRetVal) this.ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveset0102";

                this.CloseDB();
                return bRetVal;
            }
            catch (Exception e)
            {
                this.ErrMsg = "error : " + e.Message + ".#AdpLeaveset0110";
                this.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Adds one row built from the set Query fields. Id and inDate are never written, and a
        /// "NULL" code writes an empty string.
        /// </summary>
        public bool Insert(LeaveSetAdapter.Parameter prmLeaveSet)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sColumn = ""; string sValues = "";
                // sColumn and sValues receive the column list and the value list in matching
                // order, because GenerateQuery appends to both together.
                if (!this.GenerateQuery(this.DbConn, prmLeaveSet, "INSERT", ref sColumn, ref sValues, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Insert " + this.sTable + ".#AdpLeaveset0130";
                    this.CloseDB();
                    return false;
                }

                // If no field is set both lists stay empty, so the statement becomes INSERT INTO
                // LEAVESET  VALUES  with nothing to insert.
                if (sColumn != "") sColumn = " ( " + sColumn + " ) ";
                if (sValues != "") sValues = " ( " + sValues + " ) ";

                string sSQLSTMT = "INSERT INTO {0} {1} VALUES {2}";
                sSQLSTMT = string.Format(sSQLSTMT, this.sTable, sColumn, sValues);

                bool bRetVal = DbConn.ExecuteNonQuery(sSQLSTMT, false, dnParam);
                if (!bRetVal) this.ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveset0147";

                this.CloseDB();
                return bRetVal;
            }
            catch (Exception e)
            {
                this.ErrMsg = "error : " + e.Message + ".#AdpLeaveset0155";
                this.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Changes the row whose ID equals Query.Id, setting every other field that is set. It
        /// returns true without touching the database when Id is 0 or no field produced a SET
        /// entry.
        /// </summary>
        public bool Update(LeaveSetAdapter.Parameter prmLeaveSet)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSQLSTMT = ""; string sValues = ""; string sView = ""; string sQuery = "";
                // UPDATE mode builds the SET list in sValues. ID is only added in OPEN mode, so it
                // stays out of the list and serves only as the key below.
                if (!this.GenerateQuery(this.DbConn, prmLeaveSet, "UPDATE", ref sQuery, ref sValues, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Update " + this.sTable + ".#AdpLeaveset0176";
                    this.CloseDB();
                    return false;
                }

                bool bRetVal = true;
                if (prmLeaveSet.Query.Id != default(int) && sValues != "")
                {
                    // The key is inlined as an integer rather than passed in dnParam.
                    sView = " WHERE ID=" + prmLeaveSet.Query.Id.ToString();
                    sValues = " " + sValues + " ";
                    sSQLSTMT = "UPDATE {0} SET {1} {2}";
                    sSQLSTMT = string.Format(sSQLSTMT, this.sTable, sValues, sView);
                    bRetVal = DbConn.ExecuteNonQuery(sSQLSTMT, false, dnParam);
                    if (!bRetVal) this.ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveset0193";
                }

                this.CloseDB();
                return bRetVal;
            }
            catch (Exception e)
            {
                this.ErrMsg = "error : " + e.Message + ".#AdpLeaveset0201";
                this.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Removes rows matching the same filter rules Open uses, including Id, inDate, the "NULL"
        /// codes and "NOTNULL".
        /// </summary>
        public bool Delete(LeaveSetAdapter.Parameter prmLeaveSet)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSQLSTMT = ""; string sView = ""; string sQuery = "";
                // GenerateQuery runs in OPEN mode so it builds a WHERE filter, and here the filter
                // lands in the local sQuery.
                if (!this.GenerateQuery(this.DbConn, prmLeaveSet, "OPEN", ref sView, ref sQuery, ref dnParam))
                {
                    this.ErrMsg = "#error : Generate Query Delete " + this.sTable + ".#AdpLeaveset0221";
                    this.CloseDB();
                    return false;
                }

                bool bRetVal = true;
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                sSQLSTMT = "DELETE FROM {0} {1}";
                sSQLSTMT = string.Format(sSQLSTMT, this.sTable, sQuery);
                bRetVal = DbConn.ExecuteNonQuery(sSQLSTMT, false, dnParam);
                if (!bRetVal) this.ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveset0235";

                this.CloseDB();
                return bRetVal;
            }
            catch (Exception e)
            {
                this.ErrMsg = "error : " + e.Message + ".#AdpLeaveset0243";
                this.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Walks the Query fields in a fixed order and passes each set one to GetQueryToGenerate
        /// with its column name and the mode. The mode decides whether a field becomes an AND
        /// filter, a column/value pair or a SET entry. The special "NULL", "NOTNULL" and inDate
        /// cases are written inline. Any exception returns false with the strings partly built.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, LeaveSetAdapter.Parameter prmLeaveSet, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            // Only the value or filter string is reset. sViewTable is appended to, so callers must
            // pass it empty.
            sQuery = "";

            try
            {
                if (prmLeaveSet.Query.Id != default(int))
                {
                    if (sProcess == "OPEN") this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmLeaveSet.Query.Id, sProcess);
                }

                if (!String.IsNullOrEmpty(prmLeaveSet.Query.Period)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "PERIOD", prmLeaveSet.Query.Period, sProcess);
                // StartDate uses an overload that takes both a bracketed column reference and the
                // bare column name.
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.StartDate)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[START_DATE]", "START_DATE", prmLeaveSet.Query.StartDate, sProcess);
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.EndDate)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "END_DATE", prmLeaveSet.Query.EndDate, sProcess);
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.MethodCA)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "METHOD_C_A", prmLeaveSet.Query.MethodCA, sProcess);
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.LeaveEnt)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_ENTITLEMENT", prmLeaveSet.Query.LeaveEnt, sProcess);
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.ProrateMethod)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "PRORATE_METHOD", prmLeaveSet.Query.ProrateMethod, sProcess);
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.CurrentMethod)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CURRENT_METHOD", prmLeaveSet.Query.CurrentMethod, sProcess);
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.Category)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CATEGORY", prmLeaveSet.Query.Category, sProcess);
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.Alternate)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ALTERNATE", prmLeaveSet.Query.Alternate, sProcess);
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.CutOffQuery)) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CUT_OFF_QUERY", prmLeaveSet.Query.CutOffQuery, sProcess);
                // Integer fields are sent with their typed value. For example, CutOffDate = 0 is
                // still set and is filtered or written as 0.
                if (prmLeaveSet.Query.CutOffDate != -999) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CUT_OFF_DATE", prmLeaveSet.Query.CutOffDate, sProcess);
                if (prmLeaveSet.Query.InitCF != -999) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "INIT_CF", prmLeaveSet.Query.InitCF, sProcess);
                if (prmLeaveSet.Query.InitAdju != -999) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "INIT_ADJU", prmLeaveSet.Query.InitAdju, sProcess);
                if (prmLeaveSet.Query.InitDay != -999) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "INIT_DAY", prmLeaveSet.Query.InitDay, sProcess);
                if (prmLeaveSet.Query.InitRound != -999) this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "INIT_ROUND", prmLeaveSet.Query.InitRound, sProcess);

                // "NULL" is handled inline, and other values go through the shared generator like
                // the fields above. In UPDATE mode a "NULL" value adds nothing.
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.CompanyCode))
                {
                    if (prmLeaveSet.Query.CompanyCode == "NULL")
                    {
                        // Each inline clause starts with AND only when earlier criteria exist, so
                        // the filter never begins with a dangling AND.
                        if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') " : " (COMPANY_CODE IS NULL OR COMPANY_CODE='') ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , COMPANY_CODE " : " COMPANY_CODE ");
                            // The empty string is written as a literal, not through dnParam, and
                            // stays aligned with the column added to sViewTable.
                            sQuery += (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "COMPANY_CODE", prmLeaveSet.Query.CompanyCode, sProcess);
                }

                if (!String.IsNullOrEmpty(prmLeaveSet.Query.LeaveScheme))
                {
                    if (prmLeaveSet.Query.LeaveScheme == "NULL")
                    {
                        if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') " : " (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , LEAVE_SCHEME " : " LEAVE_SCHEME ");
                            sQuery += (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_SCHEME", prmLeaveSet.Query.LeaveScheme, sProcess);
                }

                if (!String.IsNullOrEmpty(prmLeaveSet.Query.LeaveCode))
                {
                    if (prmLeaveSet.Query.LeaveCode == "NULL")
                    {
                        if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (LEAVE_CODE IS NULL OR LEAVE_CODE='') " : " (LEAVE_CODE IS NULL OR LEAVE_CODE='') ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , LEAVE_CODE " : " LEAVE_CODE ");
                            sQuery += (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else this.GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmLeaveSet.Query.LeaveCode, sProcess);
                }

                if (!String.IsNullOrEmpty(prmLeaveSet.Query.CompSchem))
                {
                    if (sProcess == "OPEN")
                    {
                        // Keeps rows tied to a company or a scheme, meaning rows that are not
                        // default settings.
                        if (prmLeaveSet.Query.CompSchem == "NOTNULL") sQuery += (sQuery.Length > 0 ? " AND ((LEAVE_SCHEME IS NOT NULL AND LEAVE_SCHEME<>'') OR (COMPANY_CODE IS NOT NULL AND COMPANY_CODE<>'')) " : " ((LEAVE_SCHEME IS NOT NULL AND LEAVE_SCHEME<>'') OR (COMPANY_CODE IS NOT NULL AND COMPANY_CODE<>'')) ");
                    }
                }

                if (!String.IsNullOrEmpty(prmLeaveSet.Query.inDate))
                {
                    // Single quotes are doubled because the date is concatenated into the SQL text
                    // instead of bound as a parameter.
                    string sInDate = prmLeaveSet.Query.inDate.Replace("'", "''");
                    if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (START_DATE <= '" + sInDate + "' AND END_DATE >= '" + sInDate + "' ) " : " (START_DATE <= '" + sInDate + "' AND END_DATE >= '" + sInDate + "' ) ");
                }
            }
            catch { return false; }

            return true;
        }

        /// <summary>
        /// Searches for leave settings at a fallback level: 3 uses company and scheme, 2 uses
        /// company with an empty scheme, 1 uses an empty company with the scheme, and 0 uses both
        /// empty with any leave code. It recurses to iTry - 1 until a level returns rows.
        /// </summary>
        private bool GetEntpTable(ref DataTable dtLeaveSet, LeaveSetAdapter.Parameter prmLeaveSet, int iTry)
        {
            if (iTry >= 0 && iTry <= 3)
            {
                // A fresh Parameter keeps only the leave code, the field set and one date
                // criterion, so other filters on the caller's Query are dropped. OrderBy is left
                // at its default of Period.
                LeaveSetAdapter.Parameter prm = new LeaveSetAdapter.Parameter();
                prm.Field = prmLeaveSet.Field;
                prm.Query.LeaveCode = prmLeaveSet.Query.LeaveCode;

                // inDate takes priority, and Period is used only when no date is given.
                if (!String.IsNullOrEmpty(prmLeaveSet.Query.inDate)) prm.Query.inDate = prmLeaveSet.Query.inDate;
                else if (!String.IsNullOrEmpty(prmLeaveSet.Query.Period)) prm.Query.Period = prmLeaveSet.Query.Period;

                if (iTry == 3)
                {
                    prm.Query.CompanyCode = prmLeaveSet.Query.CompanyCode;
                    prm.Query.LeaveScheme = prmLeaveSet.Query.LeaveScheme;
                }
                if (iTry == 2)
                {
                    prm.Query.CompanyCode = prmLeaveSet.Query.CompanyCode;
                    prm.Query.LeaveScheme = "NULL";
                }
                if (iTry == 1)
                {
                    prm.Query.CompanyCode = "NULL";
                    prm.Query.LeaveScheme = prmLeaveSet.Query.LeaveScheme;
                }
                // The last level drops the leave code filter as well, so any default row for the
                // date or period can match.
                if (iTry == 0)
                {
                    prm.Query.CompanyCode = "NULL";
                    prm.Query.LeaveScheme = "NULL";
                    prm.Query.LeaveCode = "";
                }

                // A read failure stops the search at once, while an empty result moves to the next
                // lower level.
                if (!this.Open(ref dtLeaveSet, prm)) return false;
                else if (dtLeaveSet.Rows.Count > 0) return true;
                else return GetEntpTable(ref dtLeaveSet, prmLeaveSet, (iTry - 1));
            }
            else
            {
                // Reached after level 0 also comes back empty, or when iTry starts outside 0 to 3.
                // The table is emptied and the call still succeeds, so callers must check
                // Rows.Count.
                dtLeaveSet.Clear();
                return true;
            }
        }

        /// <summary>
        /// Loads the leave-setting rows for an employee and leave code. With SetEntpLvl "1" or "2"
        /// it uses the employee's two group codes as company code and leave scheme with fallback,
        /// and otherwise it reads only the default rows. It returns false only when a read fails.
        /// </summary>
        public bool GetEntpQuery(MiscItem itmMisc, TokenItem itmToken, LvCodeItem itmCode, EmployeeItem itmEmployee, ref DataTable dtLeaveSet)
        {
            if (itmToken.SetEntpLvl == "1" || itmToken.SetEntpLvl == "2")
            {
                string sCompSchem1 = itmEmployee.EntpGrp1;
                string sCompSchem2 = itmEmployee.EntpGrp2;

                // Empty group codes become "NULL" so that each level matches the blank column
                // instead of skipping the filter.
                if (sCompSchem1 == "") sCompSchem1 = "NULL";
                if (sCompSchem2 == "") sCompSchem2 = "NULL";

                int iTry = 3;
                // Level "1" ignores the company group and starts at fallback 1, so only
                // scheme-specific and default rows are tried. Level "2" starts at 3. Example:
                // groups "C1" and "S1" try C1+S1, then C1 with a blank scheme, then a blank
                // company with S1, then the defaults.
                if (itmToken.SetEntpLvl == "1")
                {
                    iTry = 1;
                    sCompSchem1 = "NULL";
                }
                // With no group codes at all, only the default level is searched.
                if (sCompSchem1 == "NULL" && sCompSchem2 == "NULL") iTry = 0;

                LeaveSetAdapter.Parameter Prm = new Parameter();

                Prm.Field = Field.All;
                Prm.Query.CompanyCode = sCompSchem1;
                Prm.Query.LeaveScheme = sCompSchem2;
                Prm.Query.LeaveCode = itmCode.Code;

                // The date takes priority over the period, following the same rule GetEntpTable
                // applies when it copies the criteria.
                if (!String.IsNullOrEmpty(itmMisc.Date)) Prm.Query.inDate = itmMisc.Date;
                else if (!String.IsNullOrEmpty(itmMisc.Period)) Prm.Query.Period = itmMisc.Period;

                if (!GetEntpTable(ref dtLeaveSet, Prm, iTry)) return false;
            }
            else
            {
                // Outside levels "1" and "2" there is no fallback: one read of the default rows
                // with any leave code, and an empty result still returns true.
                LeaveSetAdapter.Parameter prm = new LeaveSetAdapter.Parameter();
                prm.Field = Field.All;
                prm.Query.CompanyCode = "NULL";
                prm.Query.LeaveScheme = "NULL";
                prm.Query.LeaveCode = "";

                if (!String.IsNullOrEmpty(itmMisc.Date)) prm.Query.inDate = itmMisc.Date;
                else if (!String.IsNullOrEmpty(itmMisc.Period)) prm.Query.Period = itmMisc.Period;

                if (!this.Open(ref dtLeaveSet, prm)) return false;
            }
            
            return true;
        }
    }
}
