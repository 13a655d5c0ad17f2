/*
 * Reads and writes CREW_SHIFT_LINKAGE rows, each tying an employee number to a rig, shift and crew
 * group over a date range. Open builds a filtered SELECT from a Parameter whose Query fields
 * become bound parameters, and fills a named table in the caller's DbConnect data set. The
 * approver methods use the same route with a join to EMPLOYEE, and GetApprover2List then cuts that
 * table down to one row per employee and collects those on a given rig. Insert runs its own
 * transaction, while the date update goes through the shared DataWriterAdapter. Each method
 * reports failure by returning false and leaving a message in ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;

using DU = Lorrerex.DataUtil;
using System.Data.Common;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.DbUtil;
using System.Data.SqlClient;


namespace Lorrerex.eSolution.eCrew.Adapter
{
    public class CrewShiftLinkageAdapter : BaseAdapter
    {
        /// <summary>
        /// Writer used only by the date update; Insert issues its SQL directly on DbConn instead.
        /// </summary>
        DataWriterAdapter adpWriter = new DataWriterAdapter();

        public CrewShiftLinkageAdapter()
        {
            Parameter p = new Parameter();
            p.Field = Field.Default;
            p.GroupBy = GroupBy.Default;
            p.OrderBy = OrderBy.Default;
        }

        /// <summary>
        /// FirstTopField limits Open to one row via TOP 1, and which row that is depends on the
        /// chosen OrderBy.
        /// </summary>
        public enum Field
        {
            Default,
            FirstTopField
        }

        /// <summary>
        /// Default adds no ORDER BY at all, so row order is left to the database; EmpNoAndID puts
        /// each employee's highest ID first.
        /// </summary>
        public enum OrderBy
        {
            Default,
            LatestModifyDate,
            LastestEntry,
            EmpNoAndID
        }

        public enum GroupBy
        {
            Default
        }

        /// <summary>
        /// Open filters on EmpNo, RigCode, ShiftCode, CrewGroup and EntryBy, trimming each and
        /// skipping it when blank; the fields start as empty strings because Open calls Trim on
        /// them, which throws on null.
        /// </summary>
        public class Query
        {
            public string EmpNo = "";
            public string RigCode = "";
            public string ShiftCode = "";
            public string CrewGroup = "";
            public string StartDate = "";
            public string EndDate = "";
            public string ModifyDate = "";
            public string EntryBy = "";

            public Query() { }
        }

        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
            public Query Query = new Query();
        }

        #region Query & Retrieving

        #region "Open & Fill"

        /// <summary>
        /// Builds SELECT CSL.* plus three looked-up descriptions, appends one AND condition per
        /// non-blank filter, adds the requested ORDER BY and lets DbConn.OpenTable fill the data
        /// set table named sTblName. Returns OpenTable's result; on false, ErrMsg holds the
        /// connection's message.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTblName, Parameter prm)
        {
            bool isOpen = false;
            Dictionary<string, object> dicQuerySyntax = new Dictionary<string, object>();

            string szQuery = " SELECT ";
            switch (prm.Field)
            {
                case Field.FirstTopField:
                    szQuery += " TOP 1 CSL.* ";
                    // Each correlated subquery fetches the text for one code from CODE by category
                    // (RIG, SHF, CRW); TOP 1 keeps the column to a single value even if CODE lists
                    // a code twice, and a code with no entry yields NULL rather than dropping the
                    // linkage row.
                    szQuery += " ,(SELECT TOP 1 C.[DESC] FROM CODE C WHERE C.CATEGORY = 'RIG' AND CSL.RIG_CODE = C.CODE ) AS RIG_DESC \n ";
                    szQuery += " ,(SELECT TOP 1 C.[DESC] FROM CODE C WHERE C.CATEGORY = 'SHF' AND CSL.SHIFT_CODE = C.CODE ) AS SHIFT_DESC \n ";
                    szQuery += " ,(SELECT TOP 1 C.[DESC] FROM CODE C WHERE C.CATEGORY = 'CRW' AND CSL.CREW_GROUP = C.CODE ) AS CREW_GROUP_DESC \n ";
                    break;
                case Field.Default:
                    szQuery += " CSL.* ";
                    szQuery += " ,(SELECT TOP 1 C.[DESC] FROM CODE C WHERE C.CATEGORY = 'RIG' AND CSL.RIG_CODE = C.CODE ) AS RIG_DESC \n ";
                    szQuery += " ,(SELECT TOP 1 C.[DESC] FROM CODE C WHERE C.CATEGORY = 'SHF' AND CSL.SHIFT_CODE = C.CODE ) AS SHIFT_DESC \n ";
                    szQuery += " ,(SELECT TOP 1 C.[DESC] FROM CODE C WHERE C.CATEGORY = 'CRW' AND CSL.CREW_GROUP = C.CODE ) AS CREW_GROUP_DESC \n ";
                    break;
            }
            szQuery += "  FROM CREW_SHIFT_LINKAGE CSL  \n ";
            // WHERE 1 = 1 lets every optional filter below begin with AND, whether or not an
            // earlier one was added.
            szQuery += "  WHERE 1 = 1 \n ";

            #region query

            // The placeholder in the SQL text and the dictionary key are built from the same
            // prefix plus column name, so text and value stay matched. Example: EmpNo " E01 "
            // appends AND CSL.EMP_NO = <prefix>EMP_NO, bound to "E01".
            if (!string.IsNullOrEmpty(prm.Query.EmpNo.Trim()))
            {
                szQuery += " AND CSL.EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO";
                dicQuerySyntax.Add(DbConn.GetParamSyntax() + "EMP_NO", prm.Query.EmpNo.Trim());
            }
            if (!string.IsNullOrEmpty(prm.Query.RigCode.Trim()))
            {
                szQuery += " AND CSL.RIG_CODE = " + DbConn.GetParamSyntax() + "RIG_CODE";
                dicQuerySyntax.Add(DbConn.GetParamSyntax() + "RIG_CODE", prm.Query.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(prm.Query.ShiftCode.Trim()))
            {
                szQuery += " AND CSL.SHIFT_CODE = " + DbConn.GetParamSyntax() + "SHIFT_CODE";
                dicQuerySyntax.Add(DbConn.GetParamSyntax() + "SHIFT_CODE", prm.Query.ShiftCode.Trim());
            }
            if (!string.IsNullOrEmpty(prm.Query.CrewGroup.Trim()))
            {
                szQuery += " AND CSL.CREW_GROUP = " + DbConn.GetParamSyntax() + "CREW_GROUP";
                dicQuerySyntax.Add(DbConn.GetParamSyntax() + "CREW_GROUP", prm.Query.CrewGroup.Trim());
            }
            if (!string.IsNullOrEmpty(prm.Query.EntryBy.Trim()))
            {
                szQuery += " AND CSL.ENTRY_BY = " + DbConn.GetParamSyntax() + "ENTRY_BY";
                dicQuerySyntax.Add(DbConn.GetParamSyntax() + "ENTRY_BY", prm.Query.EntryBy.Trim());
            }

            #endregion query

            #region orderby

            // OrderBy.Default matches no case, so no ORDER BY clause is added.
            switch (prm.OrderBy)
            {
                case OrderBy.LatestModifyDate:
                    szQuery += " ORDER BY CSL.MODIFY_DATE DESC";
                    break;
                case OrderBy.LastestEntry:
                    szQuery += " ORDER BY CSL.ID DESC ";
                    break;
                case OrderBy.EmpNoAndID:
                    szQuery += " ORDER BY CSL.EMP_NO ASC, CSL.ID DESC ";
                    break;
            }
            #endregion orderby

            isOpen = DbConn.OpenTable(szQuery, sTblName, dicQuerySyntax);
            if (!isOpen)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return isOpen;
        }

        /// <summary>
        /// Loads every linkage row of employees whose role column equals sApprover2RoleCode into
        /// sTblName. The role column is ECrewSession.Sup2ByRole when that is set and
        /// OCCUPATION_CODE otherwise; the column name is written into the SQL text while the role
        /// value is bound. A blank role code fails before any query with a message in ErrMsg.
        /// </summary>
        public bool GetAllApprover2Records(ref DbConnect DbConn, string sTblName, string sApprover2RoleCode, string terminationDate)
        {
            bool isOpen = true;
            Dictionary<string, object> dicQuerySyntax = new Dictionary<string, object>();
            string roleCol = string.IsNullOrEmpty(ECrewSession.Sup2ByRole.Trim()) ? "OCCUPATION_CODE" : ECrewSession.Sup2ByRole.Trim();
            if (string.IsNullOrEmpty(sApprover2RoleCode.Trim()))
            {
                ErrMsg = "Approver Role Code is missing.";
                isOpen = false;
            }
            if (isOpen)
            {
                string query = "   SELECT CSL.* FROM CREW_SHIFT_LINKAGE CSL , EMPLOYEE E  \n"
                                      + "  WHERE E.EMP_NO = CSL.EMP_NO \n"
                                      + "   AND E." + roleCol.Trim() + " = " + DbConn.GetParamSyntax() + "ROLE_VAL";
                dicQuerySyntax.Add(DbConn.GetParamSyntax() + "ROLE_VAL", sApprover2RoleCode);

                // With a cutoff date given, employees with no termination date or one on or after
                // the cutoff are kept; an empty string leaves the condition out.
                if (!string.IsNullOrEmpty(terminationDate))
                {
                    query += " and (TERMINATION_DATE is null or TERMINATION_DATE >= " + DbConn.ParamSyntax + "LOGIN_DATE) \n ";
                    dicQuerySyntax.Add(DbConn.GetParamSyntax() + "LOGIN_DATE", terminationDate);
                }

                // GetApprover2List relies on this order to keep each employee's highest-ID row.
                query += "  ORDER BY CSL.EMP_NO ASC, CSL.ID DESC \n ";

                isOpen = DbConn.OpenTable(query, sTblName, dicQuerySyntax);
                if (!isOpen)
                {
                    ErrMsg = DbConn.ErrMsg;
                }
            }

            return isOpen;
        }

        /// <summary>
        /// Appends to sApprover2Sup the employee numbers of approvers whose highest-ID linkage row
        /// is on sRigCode. The rows come from GetAllApprover2Records called on a separate adapter
        /// instance, which is why its ErrMsg is copied across on failure.
        /// </summary>
        public bool GetApprover2List(ref DbConnect DbConn, ref string sApprover2Sup, string sApprover2RoleCode, string sRigCode, string terminationDate)
        {
            bool isOpen = true;
            string tblApprover2List = "dtApprover2List";

            CrewShiftLinkageAdapter adp = new CrewShiftLinkageAdapter();
            isOpen = adp.GetAllApprover2Records(ref DbConn, tblApprover2List, sApprover2RoleCode, terminationDate);
            if (!isOpen)
            {
                ErrMsg = adp.ErrMsg;
            }
            else
            {
                // The query result is read back from the shared data set under the table name
                // passed above.
                DataTable dtApprover2 = DbConn.dbDataSet.Tables[tblApprover2List];
                DataTable dtApprover2List = new DataTable();
                ECrewUtil.AddStringColumn(ref dtApprover2List, "EMP_NO", false);
                ECrewUtil.AddStringColumn(ref dtApprover2List, "ID", false);
                ECrewUtil.AddStringColumn(ref dtApprover2List, "RIG_CODE", true);
                ECrewUtil.AddStringColumn(ref dtApprover2List, "SHIFT_CODE", true);
                ECrewUtil.AddStringColumn(ref dtApprover2List, "CREW_GROUP", true);

                DataView dv;
                DataRow dr;
                if (dtApprover2 != null && dtApprover2.Rows.Count > 0)
                {
                    // Because rows arrive sorted by EMP_NO and then ID descending, the first row
                    // seen for an employee has its highest ID, and the view filter drops any later
                    // row with the same number. Example: E01 with IDs 7 on rig R2 and 5 on rig R1
                    // keeps only ID 7.
                    foreach (DataRow drApprover2 in dtApprover2.Rows)
                    {
                        dv = new DataView(dtApprover2List);
                        dv.RowFilter = "EMP_NO = '" + drApprover2["EMP_NO"].ToString().Trim() + "'";

                        if (dv.Count == 0)
                        {
                            dr = dtApprover2List.NewRow();
                            dr["EMP_NO"] = drApprover2["EMP_NO"].ToString().Trim();
                            dr["ID"] = drApprover2["ID"].ToString().Trim();
                            dr["RIG_CODE"] = drApprover2["RIG_CODE"].ToString().Trim();
                            dr["SHIFT_CODE"] = drApprover2["SHIFT_CODE"].ToString().Trim();
                            dr["CREW_GROUP"] = drApprover2["CREW_GROUP"].ToString().Trim();
                            dtApprover2List.Rows.Add(dr);
                        }
                    }
                }

                if (dtApprover2List != null && dtApprover2List.Rows.Count > 0)
                {
                    // The rig test is an exact, case-sensitive comparison with the trimmed
                    // sRigCode, and each match adds its number plus a comma to whatever the caller
                    // passed in. Example: kept rows E01/R2, E02/R1, E03/R1 with sRigCode R1 and an
                    // empty start give "E02,E03,"; E01's older R1 row never counts.
                    foreach (DataRow dr1 in dtApprover2List.Rows)
                    {
                        if (dr1["RIG_CODE"].ToString().Equals(sRigCode.Trim()))
                        {
                            sApprover2Sup += dr1["EMP_NO"].ToString().Trim() + ",";
                        }
                    }
                }
            }

            return isOpen;
        }


        /// <summary>
        /// Adds one CREW_SHIFT_LINKAGE row inside its own transaction on DbConn.dbConn, committing
        /// on success and rolling back on every failure path below. Dates are cut to yyyy-MM-dd so
        /// any time part is dropped, and a blank date leaves its column out of the insert.
        /// MODIFY_DATE is today and ENTRY_BY is the logged-in employee number.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, Class.CrewShiftLinkageItem itmCrewShiftLinkage)
        {
            bool isDone = true;
            string szSql = null;
            // The transaction is opened before validation, so each early return has to roll it
            // back, as both date checks do.
            IDbTransaction transDbTrans = DbConn.dbConn.BeginTransaction();

            Dictionary<string, object> dicSetSyntax = new Dictionary<string, object>();
            string sbStartDate = "";
            string sbEndDate = "";

            try
            {
                // Text that Convert.ToDateTime cannot parse lands in the catch and ends the insert
                // with its own message.
                if (!string.IsNullOrEmpty(itmCrewShiftLinkage.StartDate.ToString()))
                {
                    sbStartDate = Convert.ToDateTime(itmCrewShiftLinkage.StartDate.ToString()).ToString("yyyy-MM-dd");
                }
            }
            catch
            {
                transDbTrans.Rollback();
                ErrMsg = "Start Date is invalid.";
                return false;
            }

            try
            {
                if (!string.IsNullOrEmpty(itmCrewShiftLinkage.EndDate.ToString()))
                {
                    sbEndDate = Convert.ToDateTime(itmCrewShiftLinkage.EndDate.ToString()).ToString("yyyy-MM-dd");
                }
            }
            catch
            {
                transDbTrans.Rollback();
                ErrMsg = "End Date is invalid.";
                return false;
            }

            dicSetSyntax.Add("EMP_NO", itmCrewShiftLinkage.EmpNo.Trim());
            dicSetSyntax.Add("RIG_CODE", itmCrewShiftLinkage.RigCode.Trim());
            dicSetSyntax.Add("SHIFT_CODE", itmCrewShiftLinkage.ShiftCode.Trim());
            dicSetSyntax.Add("CREW_GROUP", itmCrewShiftLinkage.CrewGroup.Trim());
            if (!string.IsNullOrEmpty(sbStartDate.Trim()))
            {
                dicSetSyntax.Add("START_DATE", DU.ConvertUtil.ConvertObjToDateTime(sbStartDate));
            }
            if (!string.IsNullOrEmpty(sbEndDate.Trim()))
            {
                dicSetSyntax.Add("END_DATE", DU.ConvertUtil.ConvertObjToDateTime(sbEndDate));
            }
            dicSetSyntax.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
            dicSetSyntax.Add("ENTRY_BY", Lorrerex.WebUtil.LoginSession.EmpNo.Trim());

            // The statement is prepared from the column-keyed dictionary before that dictionary is
            // replaced by its parameter form from GetParamDictionary, so these two lines must stay
            // in this order.
            szSql = DbConn.PrepareInsertStatement("CREW_SHIFT_LINKAGE", dicSetSyntax);
            dicSetSyntax = DbConn.GetParamDictionary(dicSetSyntax);

            isDone = DbConn.ExecuteNonQuery(szSql, transDbTrans, dicSetSyntax);
            if (isDone)
            {
                transDbTrans.Commit();
            }
            else
            {
                transDbTrans.Rollback();
                ErrMsg = DbConn.ErrMsg;
            }

            return isDone;
        }

        /// <summary>
        /// Sets START_DATE, END_DATE and MODIFY_DATE on the row with the given ID through
        /// adpWriter. Unlike Insert, both dates are required: DateTime.Parse throws on null, empty
        /// or unparseable text, and each such failure returns false with its own message before
        /// anything is written.
        /// </summary>
        public bool UpdateCrewShftLinkFromToDateByID(ref DbConnect DbConn, bool bWithTrans, Class.CrewShiftLinkageItem itmCrewShfLink)
        {
            bool ok = false;
            Dictionary<string, object> whereColSetSyntax = new Dictionary<string, object>();
            Dictionary<string, object> updColSetSyntax = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewShfLink.ID))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }
            else
            {
                try
                {
                    DateTime d0 = DateTime.Parse(itmCrewShfLink.StartDate);
                }
                catch
                {
                    ErrMsg = "Invalid Start Date.";
                    return false;
                }

                try
                {
                    DateTime d1 = DateTime.Parse(itmCrewShfLink.EndDate);
                }
                catch
                {
                    ErrMsg = "Invalid End Date.";
                    return false;
                }

                whereColSetSyntax.Add("ID", itmCrewShfLink.ID.Trim());

                updColSetSyntax.Add("START_DATE", Convert.ToDateTime(itmCrewShfLink.StartDate).ToString("yyyy-MM-dd"));
                updColSetSyntax.Add("END_DATE", Convert.ToDateTime(itmCrewShfLink.EndDate).ToString("yyyy-MM-dd"));
                updColSetSyntax.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));

                // DoUpdate takes parallel arrays of set and where dictionaries, one pair per
                // record, and here there is a single record.
                Dictionary<string, object>[] updRecSyntax = new Dictionary<string, object>[1];
                Dictionary<string, object>[] whereRecSyntax = new Dictionary<string, object>[1];

                updRecSyntax[0] = updColSetSyntax;
                whereRecSyntax[0] = whereColSetSyntax;

                object lockObj = null;
                ok = adpWriter.DoUpdate(ref DbConn, false, "CREW_SHIFT_LINKAGE", ref lockObj, updRecSyntax, whereRecSyntax);
                if (ok)
                {
                }
                else
                {
                    ErrMsg = DbConn.ErrMsg;
                }
            }

            return ok;
        }

        #endregion "Open & Fill"

        #endregion Query & Retrieving
    }
}
