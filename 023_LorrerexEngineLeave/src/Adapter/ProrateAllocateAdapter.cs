/*
 * Reads and maintains PRORATEALLOCATE rows. Through GetEntpQuery, it also finds the most specific
 * matching rows for an employee by trying less and less specific filters. Each public method opens
 * the inherited connection with OpenDB, builds its SQL through GenerateQuery, runs it on
 * this.DbConn and calls CloseDB before every return, including the catch. GenerateQuery turns each
 * set Query value into a condition or column through GetQueryToGenerate. For the four grouping
 * columns, the literal string "NULL" in a filter means "column is null or empty". GetEntpTable
 * counts a level down from a start value to 0, rebuilding the filter at each step until Open
 * returns rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.eSolution.Class;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class ProrateAllocateAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name placed into every statement this adapter builds.
        /// </summary>
        string sTable = "PRORATEALLOCATE";

        /// <summary>
        /// Define which fields are selected.
        /// </summary>
        public enum Field
        {
            /// <summary>
            /// All is the default (0) and keeps "*". CODE narrows the SELECT to LEAVE_CODE.
            /// </summary>
            All = 0,
            CODE = 1
        }

        /// <summary>
        /// Define ORDER BY field.
        /// </summary>
        public enum OrderBy
        {
            /// <summary>
            /// Sole member. Open sorts by LEAVE_CODE whatever OrderBy holds, including the default
            /// 0.
            /// </summary>
            Code = 1
        }

        /// <summary>
        /// Define Query Properties.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// 0 means unset. A non-zero Id filters only in the OPEN process, which Open and Delete
            /// use. Update uses it as the row key in WHERE ID=, and Insert never writes it.
            /// </summary>
            public Int32 Id = 0;
            public string Year = string.Empty;
            public string LeaveCode = string.Empty;
            /// <summary>
            /// CompanyCode, LeaveScheme, Nationality and ChildNat accept the literal "NULL" to
            /// filter for a null or empty column. For INSERT or UPDATE that literal adds nothing,
            /// so those processes cannot write it.
            /// </summary>
            public string CompanyCode = string.Empty;
            public string LeaveScheme = string.Empty;
            public string Nationality = string.Empty;
            public string ChildNat = string.Empty;
            /// <summary>
            /// -999.999 marks "unset", and GenerateQuery compares against this exact value. A real
            /// value of -999.999 can never be filtered on or written.
            /// </summary>
            public double NoOfMonths = -999.999;
            public double Entitlement = -999.999;
        }

        /// <summary>
        /// Define the parameter when we make a Query Function.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public ProrateAllocateAdapter.Query Query = new ProrateAllocateAdapter.Query();
        }

        /// <summary>
        /// Open a Table from database by paramter.
        /// </summary>
        /// <param name="dtProrateAllocate">Table Parameter For Output.</param>
        /// <param name="prmProrateAllocate">Contain Paramter.</param>
        /// <returns>Return True if success.</returns>
        public bool Open(ref DataTable dtProrateAllocate, ProrateAllocateAdapter.Parameter prmProrateAllocate)
        {
            try
            {
                // Opens this.DbConn for the statement. Every return below, including the catch, is
                // preceded by CloseDB.
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sWhere = "";
                string csql = "";
                // The second ref string returns the WHERE text. csql is passed as the first ref
                // string and is overwritten below.
                if (!GenerateQuery(this.DbConn, prmProrateAllocate, "OPEN", ref csql, ref sWhere, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Open " + sTable + ".#AdpProrateAllocate0064";
                    this.CloseDB();
                    return false;
                }
                if (sWhere.Trim() != "")
                    sWhere = " WHERE " + sWhere + " ";
                string sField = "*";
                // Only CODE narrows the columns. Any other Field value keeps "*".
                switch (prmProrateAllocate.Field)
                {
                    case Field.CODE:
                        sField = "LEAVE_CODE";
                        break;
                }
                // The ORDER BY is LEAVE_CODE in every case, so the switch below never changes it.
                string sOrder = " order by LEAVE_CODE ";
                switch (prmProrateAllocate.OrderBy)
                {
                    case OrderBy.Code:
                        sOrder = " order by LEAVE_CODE ";
                        break;
                }

                csql = "select {0} from {1} {2} {3}";
                csql = String.Format(csql, sField, sTable, sWhere, sOrder);
                // Fills the caller's DataTable, which is passed by ref. GetEntpTable checks its
                // row count straight after this call.
                bool bResult = this.DbConn.OpenTable(csql, ref dtProrateAllocate, dnParam);
                if (!bResult)
                    this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpProrateAllocate0097";

                this.CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpProrateAllocate0105";
                this.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// This methode will directly Insert in Table PRORATEALLOCATE.
        /// </summary>
        /// <param name="prmProrateAllocate">Contain Paramter for Insert.</param>
        /// <returns>Return True if success.</returns>
        public bool Insert(ProrateAllocateAdapter.Parameter prmProrateAllocate)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sField = "";
                string sValues = "";

                // In the INSERT process the first ref string comes back as the column list and the
                // second as the values list. Id is skipped because it is added only for OPEN.
                if (!GenerateQuery(this.DbConn, prmProrateAllocate, "INSERT", ref sField, ref sValues, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpProrateAllocate0125";
                    this.CloseDB();
                    return false;
                }
                // Parentheses are added only around non-empty lists, so a Parameter with nothing
                // set yields "INSERT INTO PRORATEALLOCATE VALUES".
                if (sField != "")
                    sField = " ( " + sField + " ) ";
                if (sValues != "")
                    sValues = " ( " + sValues + " ) ";

                string csql;
                csql = "INSERT INTO {0} {1} VALUES {2}";
                csql = String.Format(csql, this.sTable, sField, sValues);

                bool bResult = this.DbConn.ExecuteNonQuery(csql, false, dnParam);
                if (!bResult)
                    this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpProrateAllocate0142";
                this.CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpProrateAllocate0150";
                this.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// This methode will directly Update in Table PRORATEALLOCATE.
        /// </summary>
        /// <param name="prmProrateAllocate">Contain Paramter for Update.</param>
        /// <returns>Return True if success.</returns>
        public bool Update(ProrateAllocateAdapter.Parameter prmProrateAllocate)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string csql = "";
                string sFilter = "";
                string sContent = "";
                string sView = "";

                // In the UPDATE process the second ref string returns the SET assignments.
                // GenerateQuery leaves Id out for this process.
                if (!GenerateQuery(this.DbConn, prmProrateAllocate, "UPDATE", ref sView, ref sContent, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Update " + sTable + ".#AdpProrateAllocate0171";
                    this.CloseDB();
                    return false;
                }

                bool bResult = true;
                // When Id is 0 or no column was set, nothing runs and the method still returns
                // true. Example: Id 12 with Entitlement 5 gives "UPDATE PRORATEALLOCATE SET
                // <ENTITLEMENT assignment> WHERE ID=12".
                if (prmProrateAllocate.Query.Id != 0 && sContent != "")
                {
                    sFilter = " WHERE ID=" + prmProrateAllocate.Query.Id.ToString();
                    sContent = " " + sContent + " ";
                    csql = "UPDATE {0} SET {1} {2}";
                    csql = String.Format(csql, this.sTable, sContent, sFilter);
                    bResult = this.DbConn.ExecuteNonQuery(csql, false, dnParam);
                    if (!bResult)
                        this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpProrateAllocate0188";
                }

                this.CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpProrateAllocate0196";
                this.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Delete the Data in Table. Must be stated the parameter first.
        /// </summary>
        /// <param name="prmProrateAllocate">Contain Parameter.</param>
        /// <returns>Return True if success.</returns>
        public bool Delete(ProrateAllocateAdapter.Parameter prmProrateAllocate)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string csql = "";
                string sFilter = "";
                string sView = "";
                // Uses the OPEN process, so Id and the "NULL" forms of the grouping columns filter
                // the DELETE the same way they filter Open.
                if (!GenerateQuery(this.DbConn, prmProrateAllocate, "OPEN", ref sView, ref sFilter, ref dnParam))
                {
                    this.ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpProrateAllocate0216";
                    this.CloseDB();
                    return false;
                }

                bool bResult = true;
                // With nothing set, the filter is empty and the DELETE has no WHERE, which removes
                // every row of the table.
                if (sFilter.Trim() != "")
                    sFilter = " WHERE " + sFilter + " ";
                csql = "DELETE FROM {0} {1}";
                csql = String.Format(csql, this.sTable, sFilter);
                bResult = this.DbConn.ExecuteNonQuery(csql, false, dnParam);
                if (!bResult)
                    this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpProrateAllocate0230";
                this.CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpProrateAllocate0238";
                this.CloseDB();
                return false;
            }
        }

        #region Generate Query Function
        /// <summary>
        /// Generate the Parameter into a Query String
        /// </summary>
        /// <param name="DbConn">DbConn User.</param>
        /// <param name="prmProrateAllocate">Contain Parameter.</param>
        /// <param name="sProcess">Select the process eg: "OPEN","INSERT" or "UPDATE".</param>
        /// <param name="sQuery">Out put of the string.</param>
        /// <param name="dnParam">For filter.</param>
        /// <returns>Return True if success.</returns>
        private bool GenerateQuery(DbConnect DbConn, ProrateAllocateAdapter.Parameter prmProrateAllocate, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            // Only the second string is reset. sViewTable keeps the caller's value, which is the
            // empty string from Insert, Update and Delete, and "" from Open.
            sQuery = "";
            try
            {
                //--Id--
                if (prmProrateAllocate.Query.Id != 0)
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmProrateAllocate.Query.Id, sProcess);

                //--LeaveCode--
                if (!String.IsNullOrEmpty(prmProrateAllocate.Query.LeaveCode))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmProrateAllocate.Query.LeaveCode, sProcess);

                //--Year--
                if (!String.IsNullOrEmpty(prmProrateAllocate.Query.Year))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "YEAR", prmProrateAllocate.Query.Year, sProcess);

                //--NoOfMonths--
                if (prmProrateAllocate.Query.NoOfMonths != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "NO_OF_MONTHS", prmProrateAllocate.Query.NoOfMonths, sProcess);

                //--Entitlement--
                if (prmProrateAllocate.Query.Entitlement != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ENTITLEMENT", prmProrateAllocate.Query.Entitlement, sProcess);

                //--CompanyCode--
                if (!String.IsNullOrEmpty(prmProrateAllocate.Query.CompanyCode))
                {
                    // "NULL" is a marker, not a value. For OPEN, this branch appends a
                    // null-or-empty test, prefixed with AND when sQuery already has text. For any
                    // other process the column is left out entirely.
                    if (prmProrateAllocate.Query.CompanyCode == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += sQuery.Length > 0 ? " AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') " : " (COMPANY_CODE IS NULL OR COMPANY_CODE='') ";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "COMPANY_CODE", prmProrateAllocate.Query.CompanyCode, sProcess);
                }

                //--LeaveScheme--
                if (!String.IsNullOrEmpty(prmProrateAllocate.Query.LeaveScheme))
                {
                    // Same marker rule as COMPANY_CODE, applied to LEAVE_SCHEME.
                    if (prmProrateAllocate.Query.LeaveScheme == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += sQuery.Length > 0 ? " AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') " : " (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') ";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_SCHEME", prmProrateAllocate.Query.LeaveScheme, sProcess);
                }

                //--Nationality--
                if (!String.IsNullOrEmpty(prmProrateAllocate.Query.Nationality))
                {
                    // Same marker rule, applied to NATIONALITY.
                    if (prmProrateAllocate.Query.Nationality == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += sQuery.Length > 0 ? " AND (NATIONALITY IS NULL OR NATIONALITY='') " : " (NATIONALITY IS NULL OR NATIONALITY='') ";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "NATIONALITY", prmProrateAllocate.Query.Nationality, sProcess);
                }

                //--ChildNat--
                if (!String.IsNullOrEmpty(prmProrateAllocate.Query.ChildNat))
                {
                    // Same marker rule, applied to CHILDNAT.
                    if (prmProrateAllocate.Query.ChildNat == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += sQuery.Length > 0 ? " AND (CHILDNAT IS NULL OR CHILDNAT='') " : " (CHILDNAT IS NULL OR CHILDNAT='') ";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CHILDNAT", prmProrateAllocate.Query.ChildNat, sProcess);
                }
            }
            catch
            {
                // Exceptions from the helper become false, and the caller reports its own generic
                // "Generate Query" message.
                return false;
            }
            return true;
        }

        /// <summary>
        /// recursive GetEntpTable by Priority
        /// Priority Order 1: CompanyCode
        /// Priority Order 2: LeaveScheme
        /// Priority Order 3: Nationality
        /// Priority Order 4: ChildNat
        /// </summary>
        private bool GetEntpTable(ref DataTable dtProrateAllocate, ProrateAllocateAdapter.Parameter prmProrateAllocate, int iTry)
        {
            // A level outside 0..15 ends the search with an emptied table and true. Running past
            // level 0 is therefore a normal "no match", not an error.
            if (iTry < 0 || iTry > 15)
            {
                dtProrateAllocate.Clear();
                return true;
            }
            else
            {
                // A new Parameter for each level leaves the caller's Query untouched. LeaveCode
                // and Year carry over at every level, Field is copied, and OrderBy stays at its
                // default.
                ProrateAllocateAdapter.Parameter prmSub = new ProrateAllocateAdapter.Parameter();
                prmSub.Field = prmProrateAllocate.Field;
                prmSub.Query.LeaveCode = prmProrateAllocate.Query.LeaveCode;
                prmSub.Query.Year = prmProrateAllocate.Query.Year;

                // iTry / 4 picks the CompanyCode and LeaveScheme pair: 12-15 uses both given
                // values, 8-11 the given company with a null scheme, 4-7 a null company with the
                // given scheme, and 0-3 both null.
                if (iTry >= 12 && iTry <= 15)
                {
                    prmSub.Query.CompanyCode = prmProrateAllocate.Query.CompanyCode;
                    prmSub.Query.LeaveScheme = prmProrateAllocate.Query.LeaveScheme;
                }
                else if (iTry >= 8 && iTry <= 11)
                {
                    prmSub.Query.CompanyCode = prmProrateAllocate.Query.CompanyCode;
                    prmSub.Query.LeaveScheme = "NULL";
                }
                else if (iTry >= 4 && iTry <= 7)
                {
                    prmSub.Query.CompanyCode = "NULL";
                    prmSub.Query.LeaveScheme = prmProrateAllocate.Query.LeaveScheme;
                }
                else
                {
                    prmSub.Query.CompanyCode = "NULL";
                    prmSub.Query.LeaveScheme = "NULL";
                }

                // iTry % 4 picks the Nationality and ChildNat pair the same way. The value 3 uses
                // both given values; 2, 1 and 0 follow the conditions written in the branches
                // below.
                if (iTry % 4 == 3)
                {
                    prmSub.Query.Nationality = prmProrateAllocate.Query.Nationality;
                    prmSub.Query.ChildNat = prmProrateAllocate.Query.ChildNat;
                }
                else if (iTry % 4 == 2)
                {
                    //--WHERE Nationality = @Nationality AND ChildNat IS NULL;
                    prmSub.Query.Nationality = prmProrateAllocate.Query.Nationality;
                    prmSub.Query.ChildNat = "NULL";
                }
                else if (iTry % 4 == 1)
                {
                    //--WHERE Nationality IS NULL AND ChildNat = @ChildNat;
                    prmSub.Query.Nationality = "NULL";
                    prmSub.Query.ChildNat = prmProrateAllocate.Query.ChildNat;
                }
                else
                {
                    //--WHERE Nationality IS NULL AND ChildNat IS NULL;
                    prmSub.Query.Nationality = "NULL";
                    prmSub.Query.ChildNat = "NULL";
                }

                // Example: starting at 15 with no exact match, level 14 keeps company, scheme and
                // nationality with a null ChildNat. Levels 13 and 12 follow, and at 11 the scheme
                // becomes null. The first level that returns any row wins.
                if (Open(ref dtProrateAllocate, prmSub) == false)
                    return false;
                else
                {
                    prmSub = null;
                    // A database failure stops the search with false. An empty result recurses one
                    // level lower, so at most 16 queries run from level 15.
                    if (dtProrateAllocate.Rows.Count > 0)
                        return true;
                    else
                        return GetEntpTable(ref dtProrateAllocate, prmProrateAllocate, iTry - 1);
                }
            }
        }
        #endregion

        #region For EngineLeaveLib Only
        /// <summary>
        /// Maps the token's SetEntpLvl to a starting level and group values, then runs the level
        /// search. "2" starts at 15 with both employee groups, "1" starts at 7, and any other value
        /// starts at 3. Only "2" can reach the levels that use CompanyCode.
        /// </summary>
        public bool GetEntpQuery(MiscItem itmMisc, TokenItem itmToken, EmployeeItem itmEmployee, ref DataTable dtProrateAllocate)
        {
            int iTry = 0;
            string grp1 = string.Empty;
            string grp2 = string.Empty;

            if (itmToken.SetEntpLvl == "2")
            {
                iTry = 15;
                grp1 = itmEmployee.EntpGrp1;
                grp2 = itmEmployee.EntpGrp2;
            }
            else if (itmToken.SetEntpLvl == "1")
            {
                // Starting at 7 uses only levels 0-7, where CompanyCode is always forced to
                // "NULL". Setting grp1 to "NULL" matches that.
                iTry = 7;
                grp1 = "NULL";
                grp2 = itmEmployee.EntpGrp2;
            }
            else
            {
                // Starting at 3 keeps both groups null and varies only the nationality conditions.
                iTry = 3;
                grp1 = "NULL";
                grp2 = "NULL";
            }

            Lorrerex.Engine.Leave.Adapter.ProrateAllocateAdapter.Parameter prmProrateAllocate = new Lorrerex.Engine.Leave.Adapter.ProrateAllocateAdapter.Parameter();
            prmProrateAllocate.Field = ProrateAllocateAdapter.Field.All;
            // EntpGrp1 is matched against COMPANY_CODE and EntpGrp2 against LEAVE_SCHEME.
            prmProrateAllocate.Query.CompanyCode = grp1;
            prmProrateAllocate.Query.LeaveScheme = grp2;
            prmProrateAllocate.Query.Nationality = itmEmployee.NationalCode;
            prmProrateAllocate.Query.ChildNat = itmMisc.ChildNationality;
            prmProrateAllocate.Query.Year = itmMisc.Year;
            prmProrateAllocate.Query.LeaveCode = itmMisc.LeaveCode;
            // Returns false only when an Open fails. Finding no match leaves dtProrateAllocate
            // empty and returns true.
            if (!GetEntpTable(ref dtProrateAllocate, prmProrateAllocate, iTry))
                return false;
            return true;
        }
        #endregion
    }
}
