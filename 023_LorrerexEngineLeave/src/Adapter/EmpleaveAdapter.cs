/*
 * Reads, inserts, updates and deletes rows of the EMPLEAVE table by turning a Parameter object
 * into SQL text plus a dictionary of named parameters and running it through DbConn. Open, Update
 * and Delete get their WHERE or SET text from GenerateQuery, and Open also adds INNER JOINs from
 * GenerateJoinQuery into the same dictionary. Each public method calls base.OpenDB first and
 * base.CloseDB on every exit path, including the catch block. Failures come back as a false result
 * with the reason in ErrMsg. Empty strings, Id 0 and the Day/Hour default mark a Query field as
 * unset, so only the fields a caller fills in become conditions or values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    #region -- Interface API --
    /// <summary>
    /// Public CRUD entry points for EMPLEAVE. Every method reads the caller's Parameter and never
    /// changes it.
    /// </summary>
    public class EmpleaveAdapter : EngineLeavePage
    {
        /// <summary>
        /// Fills dtEmpleave with the rows matching prmEmpleave. The statement is built as column
        /// list, table, joins, WHERE and ORDER BY, in that order. The filter and the join
        /// conditions share one dnParam dictionary, so both sets of named parameters reach
        /// OpenTable in a single call.
        /// </summary>
        public bool Open(ref DataTable dtEmpleave, Parameter prmEmpleave)
        {
            try
            {
                base.OpenDB();

                Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
                String sQuery = "";
                String sExQry = "";
                String sJoin = "";

                // The "OPEN" mode lets GenerateQuery add the AND-joined filter clauses that only
                // apply to reads, such as the geDate/leDate range and the supervisor check. sExQry
                // is passed only to fill the sViewTable slot and is not used afterwards.
                if (!GenerateQuery(DbConn, prmEmpleave, "OPEN", ref sExQry, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpEmpleave0151";
                    base.CloseDB();
                    return false;
                }

                // The WHERE keyword is added only when at least one filter was produced; with no
                // filters every row is selected.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                // This must run after GenerateQuery because both write into dnParam. The join
                // parameter names (@Join..., @CODEn_...) differ from the filter names, so neither
                // overwrites the other.
                if (!GenerateJoinQuery(DbConn, prmEmpleave, ref sJoin, ref dnParam))
                {
                    ErrMsg = "error : Generate Join Query Open " + sTable + ".#AdpEmpleave0161";
                    base.CloseDB();
                    return false;
                }

                // Field.All, the Parameter default, selects every EMPLEAVE column. Any other Field
                // value replaces the list outright. CustomViewLeave names EMPLOYEE, CODE1, CODE2
                // and CODE3, so it only works when the caller has selected all four joins.
                String sColumn = sTable + ".*";
                if (prmEmpleave.Field != Field.All)
                {
                    switch (prmEmpleave.Field)
                    {
                        case Field.EMPNO:
                            sColumn = "EMPCODE";
                            break;
                        case Field.SUMDAY:
                            sColumn = "sum(DAY) as DAYS";
                            break;
                        case Field.CalLeaveItem:
                            sColumn = "REMARKS,REFERENCE,HR_RECOMMEND,CANCEL_FLAG,TIMEIN,TIMEOUT";
                            break;
                        case Field.DateDaysHours:
                            sColumn = "START_DATE,END_DATE,DAY,HOUR";
                            break;
                        case Field.CustomViewLeave:
                            sColumn = "EMPLEAVE.*,EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.SECTION_CODE, CODE1.[DESC] AS DEPT_DESC, CODE2.HR_ALERT,CODE2.CCEMP,CODE2.CCEMP2, CODE2.[DESC] AS LEAVE_DESC, " +
                                "CODE2.CDOON, CODE2.METHOD, CODE3.[DESC] AS SECT_DESC";
                            break;
                        // Used with OrderBy.DescId, this gives "select top 1 AUTOINC from EMPLEAVE
                        // ... order by AUTOINC desc", which returns the largest AUTOINC among the
                        // matching rows.
                        case Field.Top1Id:
                            sColumn = "top 1 AUTOINC";
                            break;
                    }
                }

                // Parameter.OrderBy has no initializer and the enum starts at 1, so an unset value
                // is 0. That matches no branch and leaves the single space, meaning no ORDER BY.
                // Orders that name EMPLOYEE or CODE1 columns need those joins to be selected, or
                // the database rejects the statement.
                String sOrderBy = " ";
                if (prmEmpleave.OrderBy == OrderBy.EmpNo)
                    sOrderBy = " order by EMPCODE ";
                else if (prmEmpleave.OrderBy == OrderBy.dStartLvCode)
                    sOrderBy = " order by START_DATE desc,LEAVE_CODE ";
                else if (prmEmpleave.OrderBy == OrderBy.LvCodeEmpNamedStart)
                    sOrderBy = " order by LEAVE_CODE,EMPLOYEE.EMP_NAME,START_DATE desc ";
                else if (prmEmpleave.OrderBy == OrderBy.LvCodeEmpAliasdStart)
                    sOrderBy = " order by LEAVE_CODE,EMPLOYEE.EMP_ALIAS,START_DATE desc ";
                else if (prmEmpleave.OrderBy == OrderBy.EmpNamedStartLvCode)
                    sOrderBy = " order by EMPLOYEE.EMP_NAME,START_DATE desc,LEAVE_CODE ";
                else if (prmEmpleave.OrderBy == OrderBy.EmpAliasdStartLvCode)
                    sOrderBy = " order by EMPLOYEE.EMP_ALIAS,START_DATE desc,LEAVE_CODE ";
                else if (prmEmpleave.OrderBy == OrderBy.EmpNodStartLvCode)
                    sOrderBy = " order by EMPLOYEE.EMP_NO,START_DATE desc,LEAVE_CODE ";
                else if (prmEmpleave.OrderBy == OrderBy.DescEmpNamedStartLvCode)
                    sOrderBy = " order by CODE1.[DESC], EMPLOYEE.EMP_NAME,START_DATE desc,LEAVE_CODE ";
                else if (prmEmpleave.OrderBy == OrderBy.DescEmpAliasdStartLvCode)
                    sOrderBy = " order by CODE1.[DESC], EMPLOYEE.EMP_ALIAS,START_DATE desc,LEAVE_CODE ";
                else if (prmEmpleave.OrderBy == OrderBy.DescId)
                    sOrderBy = " order by AUTOINC desc ";

                // Example: Field.EMPNO, OrderBy.EmpNo, no joins and an EmpNo filter give "select
                // EMPCODE from EMPLEAVE  WHERE <filter> order by EMPCODE".
                String sSQLText = "select {0} from {1} {2} {3} {4}";
                sSQLText = String.Format(sSQLText, sColumn, sTable, sJoin, sQuery, sOrderBy);

                // OpenTable writes the result into the caller's dtEmpleave through the ref
                // argument. On failure its own ErrMsg is copied here.
                bool bResult = DbConn.OpenTable(sSQLText, ref dtEmpleave, dnParam);
                if (!bResult)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpleave0224";

                // The connection is closed before returning on success and on a database failure
                // alike.
                base.CloseDB();
                return bResult;
            }
            catch (Exception ex)
            {
                // Any exception thrown while building or running the query ends up here. The
                // connection is still closed and false is returned.
                ErrMsg = "error : " + ex.Message + ".#AdpEmpleave0231";

                base.CloseDB();
                return false;
            }
        }
        /// <summary>
        /// Adds one row. It either copies an existing row (CustomInsert "ProcessDetail") or builds
        /// a column and value list from the Query fields that are set.
        /// </summary>
        public bool Insert(Parameter prmEmpleave)
        {
            try
            {
                base.OpenDB();

                String sSQLText = String.Empty;
                bool bResult = false;

                Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
                // The copy path reads the row whose ID equals Query.Id and inserts its listed
                // columns back into EMPLEAVE. Columns not in the list, such as AUTOINC, take
                // whatever the database assigns. The Id is written into the text, so no parameter
                // dictionary is passed.
                if (prmEmpleave.Query.CustomInsert == "ProcessDetail")
                {
                    sSQLText = "INSERT INTO EMPLEAVE (EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5,APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5) " +
                        "SELECT EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5,APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5 " +
                        "FROM EMPLEAVE WHERE ID = " + prmEmpleave.Query.Id.ToString();
                    bResult = DbConn.ExecuteNonQuery(sSQLText, false);
                }
                else
                {
                    // In "INSERT" mode GenerateQuery returns the column names through its
                    // sViewTable slot and the values through its sQuery slot, here sFieldName and
                    // sValueName. Id is never added in this mode, since GenerateQuery only uses it
                    // for "OPEN".
                    String sFieldName = "";
                    String sValueName = "";
                    Dictionary<string, Object> dnParamIns = new Dictionary<string, object>();
                    if (!GenerateQuery(DbConn, prmEmpleave, "INSERT", ref sFieldName, ref sValueName, ref dnParamIns))
                    {
                        ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpEmpleave0277";
                        base.CloseDB();
                        return false;
                    }

                    // Each list is wrapped in parentheses only when it is non-empty. An insert
                    // with no set fields therefore produces "INSERT INTO EMPLEAVE  VALUES ", which
                    // the database rejects and which comes back as false.
                    if (sFieldName != "")
                        sFieldName = " ( " + sFieldName + " ) ";
                    if (sValueName != "")
                        sValueName = " ( " + sValueName + " ) ";

                    sSQLText = "INSERT INTO {0} {1} VALUES {2}";
                    sSQLText = String.Format(sSQLText, sTable, sFieldName, sValueName);

                    bResult = DbConn.ExecuteNonQuery(sSQLText, false, dnParamIns);
                }
                // Both insert paths report a database failure the same way, so ErrMsg does not
                // show which path ran.
                if (!bResult)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpleave0296";

                base.CloseDB();
                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpleave0304";

                base.CloseDB();
                return false;
            }
        }
        /// <summary>
        /// Updates the row or rows selected by Query.Id, using the SET list that GenerateQuery
        /// builds from the other fields that are set.
        /// </summary>
        public bool Update(Parameter prmEmpleave)
        {
            try
            {
                base.OpenDB();

                Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
                String sSQLText = "";
                String sQuery = "";
                String sConQry = "";
                String sExQry = "";

                // In "UPDATE" mode sQuery holds comma-separated assignments rather than
                // conditions. The OPEN-only filters (geDate, leDate, CheckSup, the special
                // Approved and CancelFlag words) are skipped.
                if (!GenerateQuery(DbConn, prmEmpleave, "UPDATE", ref sExQry, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpEmpleave0325";
                    base.CloseDB();
                    return false;
                }

                // bResult starts as true, so when Id is 0 or nothing is set the method does
                // nothing to the database and still reports success.
                bool bResult = true;
                if (prmEmpleave.Query.Id != 0 && sQuery != "")
                {
                    // Example: Id 42 gives " WHERE AUTOINC=42 or CANNUID=42", so every row whose
                    // CANNUID holds that value is updated along with the row itself.
                    sConQry = " WHERE AUTOINC=" + prmEmpleave.Query.Id.ToString() + " or CANNUID=" + prmEmpleave.Query.Id.ToString();
                    sQuery = " " + sQuery + " ";
                    sSQLText = "UPDATE {0} SET {1} {2}";
                    sSQLText = String.Format(sSQLText, sTable, sQuery, sConQry);

                    bResult = DbConn.ExecuteNonQuery(sSQLText, false, dnParam);
                    if (!bResult)
                        ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpleave0342";
                }

                base.CloseDB();
                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpleave0350";

                base.CloseDB();

                return false;
            }
        }
        /// <summary>
        /// Deletes the rows matching the Query filters. It uses the same "OPEN" filter building as
        /// Open but applies no joins, so the filter can only refer to EMPLEAVE columns.
        /// </summary>
        public bool Delete(Parameter prmEmpleave)
        {
            try
            {
                base.OpenDB();

                Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
                String sSQLText = "";
                String sQuery = "";
                String sExQry = "";

                if (!GenerateQuery(DbConn, prmEmpleave, "OPEN", ref sExQry, ref sQuery, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpEmpleave0369";
                    base.CloseDB();
                    return false;
                }
                bool bResult = true;

                // If no filter is set, sQuery stays empty and the statement has no WHERE clause,
                // so it applies to every row of the table.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                sSQLText = "DELETE FROM {0} {1}";
                sSQLText = String.Format(sSQLText, sTable, sQuery);

                bResult = DbConn.ExecuteNonQuery(sSQLText, false, dnParam);
                if (!bResult)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpleave0383";

                base.CloseDB();
                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpleave0390";

                base.CloseDB();

                return false;
            }
        }
        /// <summary>
        /// Builds the text for a single statement from the set fields of prmEmpleave.Query.
        /// sProcess chooses the mode ("OPEN", "INSERT", "UPDATE"): the special words and OPEN-only
        /// clauses are handled here, and each ordinary field is handed to GetQueryToGenerate with
        /// its column name, value and mode. Only sQuery is reset; sViewTable and dnParam keep
        /// whatever the caller passed in. An exception makes it return false with the text left
        /// half built.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmEmpleave, String sProcess, ref String sViewTable, ref String sQuery, ref Dictionary<String, Object> dnParam)
        {
            sQuery = "";
            try
            {
                // Id 0 means unset. A non-zero Id becomes an AUTOINC condition only when reading.
                // Update and Delete handle the Id in their own code.
                if (prmEmpleave.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "AUTOINC", prmEmpleave.Query.Id, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query._Id))
                {
                    // When _Id is "AUTOINC" during an update, "ID = AUTOINC" is added to the SET
                    // list. The separator is a comma because the text here is an assignment list.
                    if (prmEmpleave.Query._Id == "AUTOINC" && sProcess == "UPDATE")
                    {
                        sQuery += (sQuery.Length > 0 ? " ," : " ");
                        sQuery += " ID = AUTOINC ";
                    }
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPCODE", prmEmpleave.Query.EmpNo, sProcess);
                if (!String.IsNullOrEmpty(prmEmpleave.Query.LeaveCode))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmEmpleave.Query.LeaveCode, sProcess);
                if (!String.IsNullOrEmpty(prmEmpleave.Query.StartDate))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "START_DATE", prmEmpleave.Query.StartDate, sProcess);
                if (!String.IsNullOrEmpty(prmEmpleave.Query.EndDate))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "END_DATE", prmEmpleave.Query.EndDate, sProcess);
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Year))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "YEAR", prmEmpleave.Query.Year, sProcess);
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Authoriser))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "AUTHORISER", prmEmpleave.Query.Authoriser, sProcess); 
                // Sent goes to GetLogicalToGenerate instead of GetQueryToGenerate, and no dnParam
                // is passed to it.
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Sent))
                    GetLogicalToGenerate(ref DbConn, ref sQuery, ref sViewTable, "SENT", prmEmpleave.Query.Sent, sProcess);
                // Because an empty string means unset, callers pass the word "EMPTY" to target an
                // empty value. It is replaced by "" before the call. The same rule applies to
                // every supervisor, approver and STIN field below.
                if (!String.IsNullOrEmpty(prmEmpleave.Query.SupervisorCode))
                {
                    if (prmEmpleave.Query.SupervisorCode == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE", prmEmpleave.Query.SupervisorCode, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.SupervisorCode2))
                {
                    if (prmEmpleave.Query.SupervisorCode2 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE2", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE2", prmEmpleave.Query.SupervisorCode2, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.SupervisorCode3))
                {
                    if (prmEmpleave.Query.SupervisorCode3 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE3", "", sProcess); 
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE3", prmEmpleave.Query.SupervisorCode3, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.SupervisorCode4))
                {
                    if (prmEmpleave.Query.SupervisorCode4 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE4", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE4", prmEmpleave.Query.SupervisorCode4, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.SupervisorCode5))
                {
                    if (prmEmpleave.Query.SupervisorCode5 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE5", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUPERVISOR_CODE5", prmEmpleave.Query.SupervisorCode5, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Approver1))
                {
                    if (prmEmpleave.Query.Approver1 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER1", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER1", prmEmpleave.Query.Approver1, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Approver2))
                {
                    if (prmEmpleave.Query.Approver2 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER2", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER2", prmEmpleave.Query.Approver2, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Approver3))
                {
                    if (prmEmpleave.Query.Approver3 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER3", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER3", prmEmpleave.Query.Approver3, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Approver4))
                {
                    if (prmEmpleave.Query.Approver4 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER4", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER4", prmEmpleave.Query.Approver4, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Approver5))
                {
                    if (prmEmpleave.Query.Approver5 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER5", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER5", prmEmpleave.Query.Approver5, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Stin))
                {
                    if (prmEmpleave.Query.Stin == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN", prmEmpleave.Query.Stin, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Stin2))
                {
                    if (prmEmpleave.Query.Stin2 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN2", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN2", prmEmpleave.Query.Stin2, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Stin3))
                {
                    if (prmEmpleave.Query.Stin3 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN3", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN3", prmEmpleave.Query.Stin3, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Stin4))
                {
                    if (prmEmpleave.Query.Stin4 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN4", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN4", prmEmpleave.Query.Stin4, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Stin5))
                {
                    if (prmEmpleave.Query.Stin5 == "EMPTY")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN5", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STIN5", prmEmpleave.Query.Stin5, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.HrRecommend))
                {
                    // The exact word "Null", only when reading, matches rows where HR_RECOMMEND is
                    // blank or NULL. In other modes the word is passed on as a literal value.
                    if (prmEmpleave.Query.HrRecommend == "Null" && sProcess == "OPEN")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " ( HR_RECOMMEND='' OR HR_RECOMMEND IS NULL ) ";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "HR_RECOMMEND", prmEmpleave.Query.HrRecommend, sProcess);
                }
                if (!String.IsNullOrEmpty(prmEmpleave.Query.ModifiedDate))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "MODIFIED_DATE", prmEmpleave.Query.ModifiedDate, sProcess);
                if (!String.IsNullOrEmpty(prmEmpleave.Query.ApprovedDate))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVED_DATE", prmEmpleave.Query.ApprovedDate, sProcess);
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Remarks))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "REMARKS", prmEmpleave.Query.Remarks, sProcess);
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Remarks2))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "REMARKS2", prmEmpleave.Query.Remarks2, sProcess); 
                if (!String.IsNullOrEmpty(prmEmpleave.Query.SendWho))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SEND_WHO", prmEmpleave.Query.SendWho, sProcess);
                // Day and Hour are doubles, so -999.999, their default in Query, marks them as
                // unset. Any other value, including 0, is used as a condition or value.
                if (prmEmpleave.Query.Day != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "DAY", prmEmpleave.Query.Day, sProcess);
                if (prmEmpleave.Query.Hour != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "HOUR", prmEmpleave.Query.Hour, sProcess);

                // The range filters test whether either end of the leave reaches the bound. With
                // only geDate set, a row passes if its start or its end is on or after geDate.
                // Both columns are qualified with the table name so they stay clear of joined
                // tables.
                if (sProcess == "OPEN" && !String.IsNullOrEmpty(prmEmpleave.Query.geDate))
                {
                    sQuery += (sQuery.Length > 0 ? " AND " : " ");
                    sQuery += " ( " + sTable + ".START_DATE >= @geDate or " + sTable + ".END_DATE >= @geDate ) ";
                    dnParam["@geDate"] = prmEmpleave.Query.geDate;
                }
                if (sProcess == "OPEN" && !String.IsNullOrEmpty(prmEmpleave.Query.leDate))
                {
                    sQuery += (sQuery.Length > 0 ? " AND " : " ");
                    sQuery += " ( " + sTable + ".START_DATE <= @leDate or " + sTable + ".END_DATE <= @leDate ) ";
                    dnParam["@leDate"] = prmEmpleave.Query.leDate;
                }

                // Special words, handled only when reading: "YNull" matches approved or blank,
                // "NULL" (any case, through ToUpper) matches blank, "NotApproved" also includes
                // any row with a cancel flag, and "NotCancelReject" excludes Z and N. Outside
                // reads, "Empty" sets the column to "". Any other word, including "Empty" during a
                // read, is passed on as a literal value.
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Approved))
                {
                    if (sProcess == "OPEN" && prmEmpleave.Query.Approved == "YNull")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) ";
                    }
                    else if (sProcess == "OPEN" && prmEmpleave.Query.Approved.ToUpper() == "NULL")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (APRROVED = '' or APRROVED is null) ";
                    }
                    else if (sProcess == "OPEN" && prmEmpleave.Query.Approved == "NotApproved")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (APRROVED is null or APRROVED = '' or (CANCEL_FLAG is not null and CANCEL_FLAG <> '')) ";
                    }
                    else if (sProcess == "OPEN" && prmEmpleave.Query.Approved == "NotCancelReject")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (APRROVED <> 'Z' and APRROVED <> 'N') ";
                    }
                    else if (sProcess != "OPEN" && prmEmpleave.Query.Approved == "Empty")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APRROVED", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APRROVED", prmEmpleave.Query.Approved, sProcess);
                }
               
                if (!String.IsNullOrEmpty(prmEmpleave.Query.Authorised))
                {
                    // "NULL" is compared with its exact case here, unlike Approved, so "null" is
                    // treated as a literal value.
                    if (sProcess == "OPEN" && prmEmpleave.Query.Authorised == "NULL")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (AUTHORISED IS NULL OR AUTHORISED='') ";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "AUTHORISED", prmEmpleave.Query.Authorised, sProcess);
                }
                // Same pattern as Approved: "NULL" and "NotNULL" are read-only blank tests, and
                // "Empty" outside reads stands for an empty value.
                if (!String.IsNullOrEmpty(prmEmpleave.Query.CancelFlag))
                {
                    if (sProcess == "OPEN" && prmEmpleave.Query.CancelFlag == "NULL")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (CANCEL_FLAG IS NULL OR CANCEL_FLAG='') ";
                    }
                    else if (sProcess == "OPEN" && prmEmpleave.Query.CancelFlag == "NotNULL")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (CANCEL_FLAG IS Not NULL AND CANCEL_FLAG <> '') ";
                    }
                    else if (sProcess != "OPEN" && prmEmpleave.Query.CancelFlag == "Empty")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CANCEL_FLAG", "", sProcess);
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CANCEL_FLAG", prmEmpleave.Query.CancelFlag, sProcess);
                }

                // The supervisor check applies only when reading and only when both CheckSup and
                // LoginEmpNo are set. All of its alternatives sit inside one parenthesised group,
                // so they are ANDed with the other filters as a single condition.
                if (sProcess == "OPEN" && !String.IsNullOrEmpty(prmEmpleave.Query.CheckSup) && !String.IsNullOrEmpty(prmEmpleave.Query.LoginEmpNo))
                {
                    dnParam["@LoginEmpNo"] = prmEmpleave.Query.LoginEmpNo;
                    sQuery += (sQuery.Length > 0 ? " AND " : " ");
                    sQuery += " ( ";
                    if (prmEmpleave.Query.CheckSup == "SINGLE")
                        sQuery += " EMPLEAVE.SUPERVISOR_CODE=@LoginEmpNo or EMPLEAVE.SUPERVISOR_CODE2=@LoginEmpNo or EMPLEAVE.SUPERVISOR_CODE3=@LoginEmpNo or EMPLEAVE.SUPERVISOR_CODE4=@LoginEmpNo or EMPLEAVE.SUPERVISOR_CODE5=@LoginEmpNo ";
                    else if (prmEmpleave.Query.CheckSup == "MULTI")
                    {
                        // inSup is split on the "','" separator. Example: "A','B" gives @inSup0 =
                        // "A" and @inSup1 = "B", and then "IN (@inSup0,@inSup1)" on each of the
                        // five supervisor columns. An empty inSup gives one element, "".
                        String[] arrSup = (prmEmpleave.Query.inSup ?? String.Empty).Split(new String[] { "','" }, StringSplitOptions.None);
                        List<String> lstSup = new List<String>();
                        for (int iSup = 0; iSup < arrSup.Length; iSup++)
                        {
                            String sSupParam = "@inSup" + iSup.ToString();
                            dnParam[sSupParam] = arrSup[iSup];
                            lstSup.Add(sSupParam);
                        }
                        String sInSup = String.Join(",", lstSup.ToArray());
                        sQuery += " EMPLEAVE.SUPERVISOR_CODE in (" + sInSup + ") or EMPLEAVE.SUPERVISOR_CODE2 in (" + sInSup + ") or EMPLEAVE.SUPERVISOR_CODE3 in (" + sInSup + ") or EMPLEAVE.SUPERVISOR_CODE4 in (" + sInSup + ") or EMPLEAVE.SUPERVISOR_CODE5 in (" + sInSup + ") ";
                    }
                    // After the supervisor part, fifteen STIN columns are always ORed into the
                    // group, each compared with the login employee number.
                    sQuery += "or EMPLEAVE.STIN = @LoginEmpNo or EMPLEAVE.STIN2 = @LoginEmpNo or EMPLEAVE.STIN3 = @LoginEmpNo or EMPLEAVE.STIN4 = @LoginEmpNo or EMPLEAVE.STIN5 = @LoginEmpNo ";
                    sQuery += "or EMPLEAVE.STIN_2 = @LoginEmpNo or EMPLEAVE.STIN2_2 = @LoginEmpNo or EMPLEAVE.STIN3_2 = @LoginEmpNo or EMPLEAVE.STIN4_2 = @LoginEmpNo or EMPLEAVE.STIN5_2 = @LoginEmpNo ";
                    sQuery += "or EMPLEAVE.STIN_3 = @LoginEmpNo or EMPLEAVE.STIN2_3 = @LoginEmpNo or EMPLEAVE.STIN3_3 = @LoginEmpNo or EMPLEAVE.STIN4_3 = @LoginEmpNo or EMPLEAVE.STIN5_3 = @LoginEmpNo ";
                    sQuery += " ) ";
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the INNER JOIN text for Open from prmEmpleave.InnerJoin and adds its named
        /// parameters to the shared dnParam. sQuery is reset first, and the EMPLOYEE join is always
        /// written before the CODE joins, because the CODE join conditions can refer to EMPLOYEE
        /// columns.
        /// </summary>
        private bool GenerateJoinQuery(DbConnect DbConn, Parameter prmEmpleave, ref String sQuery, ref Dictionary<String, Object> dnParam)
        {
            String sJoin = "";
            sQuery = "";
            try
            {
                if (prmEmpleave.InnerJoin.Employee.Table == Table.Selected)
                {
                    sJoin = "";
                    // The ON conditions are only built when Employee.Query.EmpNo is non-empty. The
                    // value "EMPCODE" links EMPLOYEE.EMP_NO to EMPLEAVE.EMPCODE, and
                    // DepartmentCode is checked only inside this block.
                    if (!String.IsNullOrEmpty(prmEmpleave.InnerJoin.Employee.Query.EmpNo))
                    {
                        if (prmEmpleave.InnerJoin.Employee.Query.EmpNo == "EMPCODE")
                        {
                            sJoin += (sJoin.Length > 0 ? " AND " : " ");
                            sJoin += " EMPLOYEE.EMP_NO = EMPLEAVE.EMPCODE ";
                        }

                        if (!String.IsNullOrEmpty(prmEmpleave.InnerJoin.Employee.Query.DepartmentCode))
                        {
                            sJoin += (sJoin.Length > 0 ? " AND " : " ");
                            sJoin += " EMPLOYEE.DEPARTMENT_CODE = @JoinDepartmentCode ";
                            dnParam["@JoinDepartmentCode"] = prmEmpleave.InnerJoin.Employee.Query.DepartmentCode;
                        }
                    }

                    sQuery += " INNER JOIN EMPLOYEE ON " + sJoin;
                }
                // Passes 1 to 3 map to InnerJoin.Code, Code2 and Code3, which join the CODE table
                // under the aliases CODE1, CODE2 and CODE3. A pass whose table is not Selected
                // adds nothing.
                for (int i = 1; i <= 3; i++)
                {
                    bool bSelected = false;
                    JoinCode jcodeQuery = new JoinCode();
                    String sCodeName = String.Empty;

                    if (i == 1 && prmEmpleave.InnerJoin.Code.Table == Table.Selected)
                    {
                        sCodeName = "CODE1";
                        jcodeQuery = prmEmpleave.InnerJoin.Code.Query;
                        bSelected = true;
                    }
                    else if (i == 2 && prmEmpleave.InnerJoin.Code2.Table == Table.Selected)
                    {
                        sCodeName = "CODE2";
                        jcodeQuery = prmEmpleave.InnerJoin.Code2.Query;
                        bSelected = true;
                    }
                    else if (i == 3 && prmEmpleave.InnerJoin.Code3.Table == Table.Selected)
                    {
                        sCodeName = "CODE3";
                        jcodeQuery = prmEmpleave.InnerJoin.Code3.Query;
                        bSelected = true;
                    }

                    if (bSelected)
                    {
                        sJoin = "";
                        // Conditions are added only when Code is non-empty. Its value picks the
                        // column to link: "EMPLOYEE" uses the column named in CatMapField, and
                        // EMPDEPT, EMPLEAVECODE and EMPSECT use fixed columns. Any other value
                        // adds no link condition.
                        if (!String.IsNullOrEmpty(jcodeQuery.Code))
                        {
                            if (!String.IsNullOrEmpty(jcodeQuery.Code))
                            {
                                if (jcodeQuery.Code == "EMPLOYEE" && jcodeQuery.CatMapField != "")
                                {
                                    sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                    // CatMapField is written into the SQL as an EMPLOYEE column
                                    // name, so it must name a real column. Example: Code
                                    // "EMPLOYEE" with CatMapField "SECTION_CODE" on pass 3 gives "
                                    // CODE3.[CODE] = EMPLOYEE.SECTION_CODE".
                                    sJoin += " " + sCodeName + ".[CODE] = EMPLOYEE." + jcodeQuery.CatMapField;
                                }
                                else if (jcodeQuery.Code == "EMPDEPT")
                                {
                                    sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                    sJoin += " " + sCodeName + ".[CODE] = EMPLOYEE.DEPARTMENT_CODE ";
                                }
                                else if (jcodeQuery.Code == "EMPLEAVECODE")
                                {
                                    sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                    sJoin += " " + sCodeName + ".[CODE]=EMPLEAVE.LEAVE_CODE ";
                                }
                                else if (jcodeQuery.Code == "EMPSECT")
                                {
                                    sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                    sJoin += " " + sCodeName + ".[CODE]=EMPLOYEE.SECTION_CODE ";
                                }
                            }
                            if (!String.IsNullOrEmpty(jcodeQuery.Category))
                            {
                                sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                // The parameter name carries the alias, for example
                                // @CODE2_CATEGORY, so the three CODE joins can each filter by
                                // category without overwriting one another in dnParam.
                                sJoin += " " + sCodeName + ".CATEGORY = @" + sCodeName + "_CATEGORY ";
                                dnParam["@" + sCodeName + "_CATEGORY"] = jcodeQuery.Category;
                            }
                            if (!String.IsNullOrEmpty(jcodeQuery.CompanyCode))
                            {
                                // The word "NULL" turns this into a blank-or-NULL test on
                                // COMPANY_CODE instead of an equality test. LeaveScheme below
                                // works the same way.
                                if (jcodeQuery.CompanyCode == "NULL")
                                {
                                    sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                    sJoin += " (" + sCodeName + ".COMPANY_CODE IS NULL OR " + sCodeName + ".COMPANY_CODE='') ";
                                }
                                else
                                {
                                    sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                    sJoin += " " + sCodeName + ".COMPANY_CODE = @" + sCodeName + "_COMPANY_CODE ";
                                    dnParam["@" + sCodeName + "_COMPANY_CODE"] = jcodeQuery.CompanyCode;
                                }
                            }
                            if (!String.IsNullOrEmpty(jcodeQuery.LeaveScheme))
                            {
                                if (jcodeQuery.LeaveScheme == "NULL")
                                {
                                    sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                    sJoin += " (" + sCodeName + ".LEAVE_SCHEME IS NULL OR " + sCodeName + ".LEAVE_SCHEME='') ";
                                }
                                else
                                {
                                    sJoin += (sJoin.Length > 0 ? " AND " : " ");
                                    sJoin += " " + sCodeName + ".LEAVE_SCHEME = @" + sCodeName + "_LEAVE_SCHEME ";
                                    dnParam["@" + sCodeName + "_LEAVE_SCHEME"] = jcodeQuery.LeaveScheme;
                                }
                            }
                        }
                        sQuery += " INNER JOIN CODE " + sCodeName + " ON " + sJoin;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Table name used in every statement and as the column qualifier for the default
        /// "EMPLEAVE.*" list and the date range filters.
        /// </summary>
        private String sTable = "EMPLEAVE";

        /// <summary>
        /// Filter and value holder for one call. A field left at its default (0, empty string, or
        /// -999.999 for Day and Hour) is skipped by GenerateQuery. Some fields also accept special
        /// words, described at their checks.
        /// </summary>
        public class Query
        {
            public Int32 Id = 0;
            public String _Id = String.Empty;
            public String EmpNo = String.Empty;
            public String LeaveCode = String.Empty;
            public String StartDate = String.Empty;
            public String EndDate = String.Empty;
            public String Approved = String.Empty;
            public String Year = String.Empty;
            public String Authoriser = String.Empty;
            public String Authorised = String.Empty;
            public String HrRecommend = String.Empty;
            public String CancelFlag = String.Empty;
            public String CheckSup = String.Empty;
            public String inSup = String.Empty;
            public String LoginEmpNo = String.Empty;
            public String geDate = String.Empty;
            public String leDate = String.Empty;
            public String ModifiedDate = String.Empty;
            public String ApprovedDate = String.Empty;
            public String Sent = String.Empty;
            public String Remarks = String.Empty;
            public String Remarks2 = String.Empty;
            public String CustomInsert = String.Empty;
            public String SendWho = String.Empty;
            public String SupervisorCode = String.Empty;
            public String SupervisorCode2 = String.Empty;
            public String SupervisorCode3 = String.Empty;
            public String SupervisorCode4 = String.Empty;
            public String SupervisorCode5 = String.Empty;
            public String Stin = String.Empty;
            public String Stin2 = String.Empty;
            public String Stin3 = String.Empty;
            public String Stin4 = String.Empty;
            public String Stin5 = String.Empty;
            public String Approver1 = String.Empty;
            public String Approver2 = String.Empty;
            public String Approver3 = String.Empty;
            public String Approver4 = String.Empty;
            public String Approver5 = String.Empty;
            public double Day = -999.999;
            public double Hour = -999.999;
        }
        /// <summary>
        /// Everything one call needs. Field defaults to All. OrderBy has no initializer and so
        /// starts as 0, which means no ordering.
        /// </summary>
        public class Parameter
        {
            public Field Field = Field.All;
            public OrderBy OrderBy;
            public Query Query = new Query();
            public InnerJoin InnerJoin = new InnerJoin();
        }
        /// <summary>
        /// Join choices used only by Open. All four start with Table at its default, unSelected, so
        /// no join is added unless a caller selects one.
        /// </summary>
        public class InnerJoin
        {
            public TableEmployee Employee = new TableEmployee();
            public TableCode Code = new TableCode();
            public TableCode Code2 = new TableCode();
            public TableCode Code3 = new TableCode();
        }
        public class TableEmployee
        {
            public Table Table;
            public JoinEmployee Query = new JoinEmployee();
        }
        public class JoinEmployee
        {
            public String EmpNo = String.Empty;
            public String DepartmentCode = String.Empty;
        }
        /// <summary>
        /// Options for one CODE join. Table must be Selected for GenerateJoinQuery to emit it.
        /// </summary>
        public class TableCode
        {
            public Table Table;
            public JoinCode Query = new JoinCode();
        }
        /// <summary>
        /// Code picks which column links the CODE row. Category, CompanyCode and LeaveScheme add
        /// further conditions, and CompanyCode and LeaveScheme also accept the word "NULL".
        /// </summary>
        public class JoinCode
        {
            public String Code = String.Empty;
            public String Category = String.Empty;
            public String CatMapField = String.Empty;
            public String CompanyCode = String.Empty;
            public String LeaveScheme = String.Empty;
        }
        public enum Field { All, EMPNO, SUMDAY, CalLeaveItem, DateDaysHours, CustomViewLeave, Top1Id }
        /// <summary>
        /// EmpNo starts at 1, so the default value 0 has no name here and produces no ORDER BY in
        /// Open.
        /// </summary>
        public enum OrderBy { EmpNo = 1, dStartLvCode, LvCodeEmpNamedStart ,LvCodeEmpAliasdStart, EmpNamedStartLvCode, EmpAliasdStartLvCode, EmpNodStartLvCode, DescEmpNamedStartLvCode, DescEmpAliasdStartLvCode, DescId }
        /// <summary>
        /// unSelected is the first member and so the default for every join's Table field.
        /// </summary>
        public enum Table { unSelected, Selected }
    }
    #endregion
}
