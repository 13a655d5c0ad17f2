/*
 * Reads and writes FAMILY rows by turning a Parameter object into SQL text and a parameter
 * dictionary. Each public method first calls OpenDB and has GenerateQuery build conditions, column
 * lists or value lists from the Query members that are set. It then wraps those pieces in a
 * select, insert, update or delete statement and runs it through DbConn. CloseDB is called on
 * every path, and a failure returns false with ErrMsg set to a message that carries its own tag.
 * In Open, some Query values act as markers that expand to fixed SQL, such as "NOTNULL" and
 * "CHILD", and are not compared as values.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class FamilyAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name used by every statement this class builds, including the schema probe in
        /// IsFamilyColumn.
        /// </summary>
        private string sTable = "FAMILY";

        #region USED ENUM
        /// <summary>
        /// Chooses the column list that Open returns; All (0) keeps "*".
        /// </summary>
        public enum Field
        {
            All = 0,
            EMPNO = 1,
            Name = 2,
            NameDobCitizenChildKey = 3,
            /// <summary>
            /// IcPassportNum has the same value as Name (2), so choosing it falls into the Name
            /// case of Open's switch and returns the NAME column.
            /// </summary>
            IcPassportNum = Name,
        }

        /// <summary>
        /// Sort order for Open; the default value 0 matches neither member, so the result is left
        /// unsorted.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 1,
            dBirthDate = 2,
        }
        #endregion

        #region USED PARAMETER CLASS

        /// <summary>
        /// Holds the filter or row values (Query) together with Open's column and sort choices;
        /// Insert, Update and Delete read only Query.
        /// </summary>
        public class Parameter
        {
            public Query Query = new Query();
            public FamilyAdapter.Field Field;
            public FamilyAdapter.OrderBy OrderBy;
        }

        /// <summary>
        /// A string member takes part only when non-empty, a bool only when true, and Id only when
        /// non-zero.
        /// </summary>
        public class Query
        {
            public int Id;
            public string EmpNo = string.Empty;
            public string Name = string.Empty;
            public string BirthDate = string.Empty;
            public string GeBirthDate = string.Empty;
            public string Relationship = string.Empty;
            public string Sex = string.Empty;
            public string IcPassportNum = string.Empty;
            /// <summary>
            /// Name of a FAMILY column that Open returns together with NAME, BIRTH_DATE and
            /// CITIZENSHIP when Field is NameDobCitizenChildKey.
            /// </summary>
            public string ChildKeyField = string.Empty;
            public bool Adop = false;
            public string LeAdopDate = string.Empty;
            public bool SharedPL = false;
        }

        #endregion

        #region USED FUNCTION

        /// <summary>
        /// Fills dtFamily with the matching rows and returns false with ErrMsg set on any failure.
        /// </summary>
        public bool Open(ref DataTable dtFamily, Parameter prmFamily)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sViewTable = "", sQuery = "";

                // The two ref strings are passed so that the condition text GenerateQuery builds
                // in its own sQuery lands in this method's sViewTable, which becomes the WHERE
                // clause.
                if (!GenerateQuery(DbConn, prmFamily, "OPEN", ref sQuery, ref sViewTable, ref dnParam))
                { ErrMsg = "error : Generate Query Open " + sTable + ".#AdpFamily0061"; CloseDB(); return false; }

                // With no conditions, no WHERE is added and every row is read.
                if (sViewTable.Trim() != "") sViewTable = " WHERE " + sViewTable + " ";

                string sField = "*";
                if (prmFamily.Field != FamilyAdapter.Field.All)
                {
                    switch (prmFamily.Field)
                    {
                        case FamilyAdapter.Field.EMPNO: sField = "EMP_CODE"; break;
                        case FamilyAdapter.Field.Name: sField = "NAME"; break;
                        case FamilyAdapter.Field.NameDobCitizenChildKey:
                            // The key field name goes into the SQL as text, so it is first checked
                            // against the table's real columns; a blank or unknown name stops the
                            // read.
                            if (!IsFamilyColumn(prmFamily.Query.ChildKeyField))
                            { ErrMsg = "error : Invalid child key field " + sTable + ".#AdpFamily0078"; CloseDB(); return false; }
                            // A ChildKeyField of " KEY_COL " gives the list
                            // "KEY_COL,NAME,BIRTH_DATE,CITIZENSHIP".
                            sField = prmFamily.Query.ChildKeyField.Trim() + ",NAME,BIRTH_DATE,CITIZENSHIP"; break;
                    }
                }

                string sOrderBy = " ";
                // dBirthDate puts the newest birth dates first.
                if (prmFamily.OrderBy == FamilyAdapter.OrderBy.EmpNo) sOrderBy = " order by EMP_CODE "; else if (prmFamily.OrderBy == FamilyAdapter.OrderBy.dBirthDate) sOrderBy = " order by BIRTH_DATE desc ";
                string sSql = "select {0} from {1} {2} {3}";

                // For example, Field Name with an EmpNo condition and OrderBy EmpNo gives "select
                // NAME from FAMILY  WHERE <conditions>   order by EMP_CODE ".
                sSql = string.Format(sSql, sField, sTable, sViewTable, sOrderBy);
                // dnParam, as filled by GenerateQuery, is passed to the connection together with
                // the statement.
                bool bSuccess = DbConn.OpenTable(sSql, ref dtFamily, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpFamily0099";
                // CloseDB also runs on the failure and exception paths, so each public method
                // closes the connection before it returns.
                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpFamily0107"; CloseDB(); return false;
            }
        }

        /// <summary>
        /// Adds one FAMILY row from the Query members that are set. Id, GeBirthDate and the
        /// Open-only flags add nothing here.
        /// </summary>
        public bool Insert(Parameter prmFamily)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sFields = "", sValues = "";

                // Here GenerateQuery's fourth and fifth slots receive the column list and the
                // value list.
                if (!GenerateQuery(DbConn, prmFamily, "INSERT", ref sFields, ref sValues, ref dnParam))
                { ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpFamily0127"; CloseDB(); return false; }

                // Each list gets parentheses only when it is non-empty.
                if (sFields != "") sFields = " ( " + sFields + " ) ";
                if (sValues != "") sValues = " ( " + sValues + " ) ";

                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                sSql = string.Format(sSql, sTable, sFields, sValues);
                bool bSuccess = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpFamily0145";
                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpFamily0152"; CloseDB(); return false;
            }
        }

        /// <summary>
        /// Changes the row whose SERIAL_NUM equals Query.Id, using the other Query members that are
        /// set.
        /// </summary>
        public bool Update(Parameter prmFamily)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSql = "", sQuery = "", sViewTable = "", sFields ="";

                // Id does not become an assignment, because GenerateQuery adds it only for "OPEN";
                // it serves below as the row key.
                if (!GenerateQuery(DbConn, prmFamily, "UPDATE", ref sFields, ref sQuery, ref dnParam))
                { ErrMsg = "error : Generate Query Update " + sTable + ".#AdpFamily0173"; CloseDB(); return false; }

                bool bSuccess = true;

                // If Id is 0 or nothing is to be set, no statement runs and true is returned. Id 7
                // with Sex set gives "UPDATE FAMILY SET  <assignments>   WHERE SERIAL_NUM=7".
                if ((prmFamily.Query.Id != 0 ) && sQuery != "")
                {
                    sViewTable = " WHERE SERIAL_NUM=" + prmFamily.Query.Id.ToString();
                    sQuery = " " + sQuery + " ";
                    sSql = "UPDATE {0} SET {1} {2}";
                    sSql = string.Format(sSql, sTable, sQuery, sViewTable);
                    bSuccess = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                    if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpFamily0190";
                }

                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpFamily0198"; CloseDB(); return false;
            }
        }

        /// <summary>
        /// Removes the rows that match the same conditions Open would use, since GenerateQuery is
        /// called with "OPEN".
        /// </summary>
        public bool Delete(Parameter prmFamily)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSql = "", sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmFamily, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                { ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpFamily0218"; CloseDB(); return false; }
                bool bSuccess = true;

                // With no conditions, the method returns true without running any statement, so an
                // empty Query never reaches the DELETE.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                else { CloseDB(); return bSuccess; }
                sSql = "DELETE FROM {0} {1}";
                sSql = string.Format(sSql, sTable, sQuery);
                bSuccess = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpFamily0232";

                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpFamily0240"; CloseDB(); return false;
            }
        }

        #endregion

        #region PRIVATE FUNCTION
        /// <summary>
        /// Returns true only when the trimmed sColumn is a column of FAMILY; blank input or a
        /// failed probe gives false.
        /// </summary>
        private bool IsFamilyColumn(string sColumn)
        {
            if (string.IsNullOrEmpty(sColumn) || sColumn.Trim() == "") return false;
            DataTable dtSchema = new DataTable();
            // "where 1=0" matches no rows, so only the column schema loads. This uses DbConn, so
            // it runs inside Open after OpenDB and before CloseDB.
            if (!DbConn.OpenTable("select * from " + sTable + " where 1=0", ref dtSchema, new Dictionary<string, object>())) return false;
            return dtSchema.Columns.Contains(sColumn.Trim());
        }

        /// <summary>
        /// Appends one piece per set Query member, mostly through GetQueryToGenerate, which also
        /// gets sViewTable and dnParam. sProcess chooses conditions for "OPEN" and field/value text
        /// for "INSERT" or "UPDATE". Any exception returns false, and the caller then writes its
        /// own ErrMsg.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmFamily, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            /*
                sProcess =  OPEN / INSERT / UPDATE
            */
            sQuery = "";
            try
            {
                // Id becomes a SERIAL_NUM condition only for "OPEN"; Update uses it separately as
                // the key.
                if (prmFamily.Query.Id  != 0)
                { if (sProcess == "OPEN") GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SERIAL_NUM", prmFamily.Query.Id, sProcess); }

                if (!string.IsNullOrEmpty(prmFamily.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_CODE", prmFamily.Query.EmpNo, sProcess);

                if (!string.IsNullOrEmpty(prmFamily.Query.Name))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "NAME", prmFamily.Query.Name, sProcess);

                if (!string.IsNullOrEmpty(prmFamily.Query.BirthDate))
                {
                    // "NOTNULL" here is a marker, not a date. For Open it becomes an IS NOT NULL
                    // test; for other processes the string is passed on as an ordinary value.
                    if (sProcess == "OPEN" && prmFamily.Query.BirthDate == "NOTNULL")
                    {
                        // A fixed fragment is joined to earlier ones with AND, or starts with a
                        // space when it comes first.
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += "BIRTH_DATE IS NOT NULL";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "BIRTH_DATE", prmFamily.Query.BirthDate, sProcess);
                }

                if (!string.IsNullOrEmpty(prmFamily.Query.GeBirthDate))
                {
                    // This value goes into the SQL text and not into dnParam, so single quotes are
                    // doubled: a'b becomes 'a''b'. Only Open uses it, and it keeps birth dates on
                    // or after the given one.
                    string sGeBirthDate = prmFamily.Query.GeBirthDate.Replace("'", "''");
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND BIRTH_DATE >= '" + sGeBirthDate + "' " : " BIRTH_DATE >= '" + sGeBirthDate + "' ");
                }

                if (!string.IsNullOrEmpty(prmFamily.Query.Relationship))
                {
                    // "CHILD" expands to SON or DAUGHTER when reading; for other processes it is
                    // passed on like any other value.
                    if (sProcess == "OPEN" && prmFamily.Query.Relationship == "CHILD")
                        sQuery += (sQuery.Length > 0 ? " AND (RELATIONSHIP = 'SON' or RELATIONSHIP = 'DAUGHTER') " : " (RELATIONSHIP = 'SON' or RELATIONSHIP = 'DAUGHTER') ");
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "RELATIONSHIP", prmFamily.Query.Relationship, sProcess);
                }

                if (!string.IsNullOrEmpty(prmFamily.Query.Sex))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SEX", prmFamily.Query.Sex, sProcess);

                if (!string.IsNullOrEmpty(prmFamily.Query.IcPassportNum))
                {
                    // Only Open gives "NOTNULL" a special meaning here: it matches rows where
                    // IC_PASSPORT_NUM is neither null nor empty.
                    if (sProcess == "OPEN" && prmFamily.Query.IcPassportNum == "NOTNULL")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += "IC_PASSPORT_NUM IS NOT NULL AND IC_PASSPORT_NUM <> ''";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "IC_PASSPORT_NUM", prmFamily.Query.IcPassportNum, sProcess);
                }

                // Adop, LeAdopDate and SharedPL add conditions only for "OPEN", so they stay out
                // of the Insert and Update lists.
                if (sProcess == "OPEN")
                {
                // Adop and SharedPL can only add an "= 1" test. When false they add no condition,
                // so they cannot select rows where the flag is 0.
                if (prmFamily.Query.Adop)
                        sQuery += (sQuery.Length > 0 ? " AND ADOPTED = 1 " : " ADOPTED = 1 ");

                if (!string.IsNullOrEmpty(prmFamily.Query.LeAdopDate))
                {
                    // Quotes are doubled in the same way as for GeBirthDate; this matches adoption
                    // dates up to and including the given one.
                    string sLeAdopDate = prmFamily.Query.LeAdopDate.Replace("'", "''");
                    sQuery += (sQuery.Length > 0 ? " AND ADOPTION_DATE <= '" + sLeAdopDate + "' " : " ADOPTION_DATE <= '" + sLeAdopDate + "' ");
                }

                if (prmFamily.Query.SharedPL)
                    sQuery += (sQuery.Length > 0 ? " AND SHARED_PL = 1 " : " SHARED_PL = 1 ");
                }
            }
            catch { return false; }
            // Reached whenever no exception was thrown, even if no member was set and sQuery stays
            // empty.
            return true;
        }

        #endregion
    }
}
