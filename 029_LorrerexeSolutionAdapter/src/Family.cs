/*
 * Builds SQL text for the FAMILY table from a FamilyItem and runs it through a caller-supplied
 * DbConnect, reading rows into a DataTable or inserting, updating and deleting them. Each public
 * method asks a private generator to turn the item's non-empty fields into a fragment: a WHERE
 * filter, a SET list, or matching column and value lists. It then wraps that fragment in the
 * statement and hands it to the connection. Open and Delete share one filter builder, so a delete
 * removes exactly the rows the same item would select. Text values pass through SqlText and ID
 * through SqlNumber before being spliced in.
 */
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    public class Family
    {
        /// <summary>
        /// Holds the last failure message and is never cleared on success, so it is meaningful only
        /// after a call has returned false.
        /// </summary>
        protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Selects the columns named by ViewTable from FAMILY, filtered by the item's fields and
        /// sorted by its OrderBy, into dtEmpLeave; with no filter fields set, every row comes back.
        /// Example: ViewTable "ID, [NAME]", EmpNo "E1" and OrderBy "ID" give, spacing aside, SELECT
        /// ID, [NAME] FROM FAMILY WHERE EMP_CODE = 'E1' ORDER BY ID.
        /// </summary>
        public bool Open(ref DbConnect dbConn, FamilyItem liFamilyItem, ref DataTable dtEmpLeave)
        {
            try
            {
                string sSqlQuery = "";
                string sViewTable = liFamilyItem.ViewTable;
                string sQuery = "";
                string sOrderBy = "";

                // OrderBy is trimmed, so a blank value adds no ORDER BY; it is spliced in as
                // written and must already be valid SQL.
                if (liFamilyItem.OrderBy.Trim() != "")
                    sOrderBy = " ORDER BY " + liFamilyItem.OrderBy.Trim();

                if (GenerateQueryOpen(liFamilyItem, ref sQuery) == false)
                {
                    sErrMsg = "#error : GenerateQueryFamily.";
                    return false;
                }

                // The WHERE keyword is added only when the generator produced at least one
                // condition.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                sSqlQuery = "SELECT " + sViewTable + " FROM FAMILY " + sQuery + " " + sOrderBy;

                // On failure the connection's own message is copied, so callers see the database
                // error rather than a generic one.
                bool blResult = dbConn.OpenTable(sSqlQuery, ref dtEmpLeave);
                if (blResult == false)
                    ErrMsg = dbConn.ErrMsg;

                return blResult;
            }
            catch
            {
                // Any exception, including a null OrderBy hitting Trim, ends here with false and
                // leaves ErrMsg unchanged.
                return false;
            }
        }

        /// <summary>
        /// Inserts one FAMILY row that names only the item's non-empty fields as columns.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, FamilyItem liFamilyItem)
        {
            try
            {
                string sSqlQuery = "";
                string sWhereField = "";
                string sValue = "";

                // sWhereField receives the column list and sValue the matching literals, in the
                // same order.
                if (GenerateQueryInsert(liFamilyItem, ref sWhereField, ref sValue) == false)
                {
                    sErrMsg = "#error : GenerateQueryInsertFamily.";
                    return false;
                }

                // Example: EmpNo "E1" and Name "Ann" give, spacing aside, INSERT INTO FAMILY (
                // EMP_CODE , [NAME] ) VALUES ( 'E1' , 'Ann' ).
                if (sWhereField != "")
                    sWhereField = " ( " + sWhereField + " ) ";

                if (sValue != "")
                    sValue = " ( " + sValue + " ) ";

                sSqlQuery = "INSERT INTO FAMILY " + sWhereField + " VALUES " + sValue;

                bool blResult = dbConn.ExecuteNonQuery(sSqlQuery, false);
                if (blResult == false)
                    ErrMsg = dbConn.ErrMsg;

                return blResult;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the row whose ID equals the item's ID, setting each non-empty field; when ID is
        /// empty or no field is set, nothing runs and true is still returned.
        /// </summary>
        public bool Update(ref DbConnect dbConn, FamilyItem liFamilyItem)
        {
            try
            {
                string sSqlQuery = "";
                string sQuery = "";
                string sWhere = "";


                if (GenerateQueryUpdate(liFamilyItem, ref sQuery) == false)
                {
                    sErrMsg = "#error : GenerateQueryUpdateFamily.";
                    return false;
                }

                bool blResult = true;
                // The ID guard keeps the statement from running without a WHERE clause, which
                // would change every row.
                if ((liFamilyItem.ID != "") && (sQuery != ""))
                {
                    // The SET list also carries ID when it is set, so the row's ID is written back
                    // with the same value it is matched on.
                    sWhere = " WHERE ID=" + SqlNumber(liFamilyItem.ID);
                    sQuery = " " + sQuery + " ";

                    sSqlQuery = "UPDATE FAMILY SET " + sQuery + " " + sWhere;

                    blResult = dbConn.ExecuteNonQuery(sSqlQuery, false);
                    if (blResult == false)
                        ErrMsg = dbConn.ErrMsg;
                }

                return blResult;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the rows matched by the same filter Open builds, so any combination of the
        /// item's fields can decide what is removed.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, FamilyItem liFamilyItem)
        {
            try
            {
                string sSqlQuery = "";
                string sQuery = "";


                if (GenerateQueryOpen(liFamilyItem, ref sQuery) == false)
                {
                    sErrMsg = "#error : GenerateQueryDeleteFamily.";
                    return false;
                }

                bool blResult = true;

                // An empty filter returns true without running anything, so an item with no
                // criteria never issues an unfiltered DELETE that would empty the table.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";
                else
                    return blResult;

                sSqlQuery = "DELETE FROM FAMILY " + sQuery;

                blResult = dbConn.ExecuteNonQuery(sSqlQuery, false);
                if (blResult == false)
                    ErrMsg = dbConn.ErrMsg;

                return blResult;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds one condition per non-empty field and puts AND in front only when something is
        /// already there, so the order of the checks affects only the text. Some values are
        /// keywords rather than data: "NOTNULL", "NOTEMPTY", "CHILD" and "SPOUSE". When no field is
        /// set the result is "".
        /// </summary>
        private bool GenerateQueryOpen(FamilyItem liFamilyItem, ref string sQuery)
        {
            sQuery = "";

            try
            {
                if (string.IsNullOrEmpty(liFamilyItem.EmpNo) == false)
                    sQuery = " EMP_CODE = '" + SqlText(liFamilyItem.EmpNo) + "'";

                if (string.IsNullOrEmpty(liFamilyItem.Name) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " AND [NAME]='" + SqlText(liFamilyItem.Name) + "' " : " [NAME]='" + SqlText(liFamilyItem.Name) + "' ");

                if (string.IsNullOrEmpty(liFamilyItem.BirthDate) == false)
                {
                    // The literal "NOTNULL" asks for any recorded birth date instead of a date
                    // equal to that text.
                    if (liFamilyItem.BirthDate == "NOTNULL")
                        sQuery = sQuery + ((sQuery.Length > 0) ? " AND BIRTH_DATE is not null " : " BIRTH_DATE is not null ");
                    else
                        sQuery = sQuery + ((sQuery.Length > 0) ? " AND BIRTH_DATE='" + SqlText(liFamilyItem.BirthDate) + "' " : " BIRTH_DATE='" + SqlText(liFamilyItem.BirthDate) + "' ");
                }

                // geBirthDate is an inclusive lower bound on BIRTH_DATE.
                if (string.IsNullOrEmpty(liFamilyItem.geBirthDate) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " AND BIRTH_DATE >= '" + SqlText(liFamilyItem.geBirthDate) + "' " : " BIRTH_DATE >= '" + SqlText(liFamilyItem.geBirthDate) + "' ");

                if (string.IsNullOrEmpty(liFamilyItem.Relationship) == false)
                {
                    // Example: EmpNo "E1" with Relationship "CHILD" gives EMP_CODE = 'E1' AND
                    // (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER'); the parentheses keep the OR
                    // inside the AND chain.
                    if (liFamilyItem.Relationship == "CHILD")
                        sQuery = sQuery + ((sQuery.Length > 0) ? " AND (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') " : " (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') ");
                    else if (liFamilyItem.Relationship == "SPOUSE")
                        sQuery = sQuery + ((sQuery.Length > 0) ? " AND (RELATIONSHIP='WIFE' OR RELATIONSHIP='HUSBAND' OR RELATIONSHIP='SPOUSE') " : " (RELATIONSHIP='WIFE' OR RELATIONSHIP='HUSBAND' OR RELATIONSHIP='SPOUSE') ");
                    else
                        sQuery = sQuery + ((sQuery.Length > 0) ? " AND RELATIONSHIP='" + SqlText(liFamilyItem.Relationship) + "' " : " RELATIONSHIP='" + SqlText(liFamilyItem.Relationship) + "' ");
                }

                if (string.IsNullOrEmpty(liFamilyItem.ID) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " AND ID = " + SqlNumber(liFamilyItem.ID) + " " : " ID = " + SqlNumber(liFamilyItem.ID) + " ");

                if (string.IsNullOrEmpty(liFamilyItem.Sex) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " AND SEX = '" + SqlText(liFamilyItem.Sex) + "' " : " SEX = '" + SqlText(liFamilyItem.Sex) + "' ");

                if (string.IsNullOrEmpty(liFamilyItem.IcPassportNum) == false)
                {
                    // "NOTEMPTY" matches any non-blank passport number; in SQL a NULL column also
                    // fails <> '' and is left out.
                    if (liFamilyItem.IcPassportNum == "NOTEMPTY")
                        sQuery = sQuery + ((sQuery.Length > 0) ? " AND IC_PASSPORT_NUM <> '' " : " IC_PASSPORT_NUM <> '' ");
                    else
                        sQuery = sQuery + ((sQuery.Length > 0) ? " AND IC_PASSPORT_NUM = '" + SqlText(liFamilyItem.IcPassportNum) + "' " : " IC_PASSPORT_NUM = '" + SqlText(liFamilyItem.IcPassportNum) + "' ");
                }

                // Adop and SharedPL only narrow the result when true; false adds no condition, so
                // it never selects only non-adopted rows.
                if (liFamilyItem.Adop == true)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " AND ADOPTED = 1 " : " ADOPTED = 1 ");

                // leAdopDate is an inclusive upper bound on ADOPTION_DATE.
                if (string.IsNullOrEmpty(liFamilyItem.leAdopDate) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " AND ADOPTION_DATE <= '" + SqlText(liFamilyItem.leAdopDate) + "' " : " ADOPTION_DATE <= '" + SqlText(liFamilyItem.leAdopDate) + "' ");

                if (liFamilyItem.SharedPL == true)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " AND SHARED_PL = 1 " : " SHARED_PL = 1 ");
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the comma-separated column=value list from EmpNo, Name, BirthDate, Relationship,
        /// ID and Sex. The keyword values Open understands get no special handling here, so "CHILD"
        /// would be stored as plain text.
        /// </summary>
        private bool GenerateQueryUpdate(FamilyItem liFamilyItem, ref string sQuery)
        {

            sQuery = "";

            try
            {
                if (string.IsNullOrEmpty(liFamilyItem.EmpNo) == false)
                    sQuery = "EMP_CODE='" + SqlText(liFamilyItem.EmpNo) + "'";

                if (string.IsNullOrEmpty(liFamilyItem.Name) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " ,[NAME]= '" + SqlText(liFamilyItem.Name) + "' " : " [NAME]='" + SqlText(liFamilyItem.Name) + "' ");

                if (string.IsNullOrEmpty(liFamilyItem.BirthDate) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , BIRTH_DATE='" + SqlText(liFamilyItem.BirthDate) + "' " : " BIRTH_DATE='" + SqlText(liFamilyItem.BirthDate) + "' ");

                if (string.IsNullOrEmpty(liFamilyItem.Relationship) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , RELATIONSHIP='" + SqlText(liFamilyItem.Relationship) + "' " : " RELATIONSHIP='" + SqlText(liFamilyItem.Relationship) + "' ");

                if (string.IsNullOrEmpty(liFamilyItem.ID) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , ID=" + SqlNumber(liFamilyItem.ID) + " " : " ID=" + SqlNumber(liFamilyItem.ID) + " ");

                if (string.IsNullOrEmpty(liFamilyItem.Sex) == false)
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , SEX='" + SqlText(liFamilyItem.Sex) + "' " : " SEX='" + SqlText(liFamilyItem.Sex) + "' ");
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills two parallel lists, column names into sViewTable and literals into sQuery, and
        /// appends each field to both in the same step so position n in one matches position n in
        /// the other. Only sQuery is reset on entry; the column list is appended to whatever the
        /// caller passes, and Insert passes it empty.
        /// </summary>
        private bool GenerateQueryInsert(FamilyItem liFamilyItem, ref string sViewTable, ref string sQuery)
        {
            sQuery = "";

            try
            {
                if (string.IsNullOrEmpty(liFamilyItem.EmpNo) == false)
                {
                    sViewTable = "EMP_CODE";
                    sQuery = "'" + SqlText(liFamilyItem.EmpNo) + "'";
                }


                if (string.IsNullOrEmpty(liFamilyItem.Name) == false)
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , [NAME] " : " [NAME] ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , '" + SqlText(liFamilyItem.Name) + "' " : " '" + SqlText(liFamilyItem.Name) + "' ");
                }

                if (string.IsNullOrEmpty(liFamilyItem.BirthDate) == false)
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , BIRTH_DATE " : " BIRTH_DATE ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , '" + SqlText(liFamilyItem.BirthDate) + "' " : " '" + SqlText(liFamilyItem.BirthDate) + "' ");
                }

                if (string.IsNullOrEmpty(liFamilyItem.Relationship) == false)
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , RELATIONSHIP " : " RELATIONSHIP ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , '" + SqlText(liFamilyItem.Relationship) + "' " : " '" + SqlText(liFamilyItem.Relationship) + "' ");
                }

                if (string.IsNullOrEmpty(liFamilyItem.ID) == false)
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , ID " : " ID ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , " + SqlNumber(liFamilyItem.ID) + " " : " " + SqlNumber(liFamilyItem.ID) + " ");
                }

                if (string.IsNullOrEmpty(liFamilyItem.Sex) == false)
                {
                    sViewTable = sViewTable + ((sViewTable.Length > 0) ? " , SEX " : " SEX ");
                    sQuery = sQuery + ((sQuery.Length > 0) ? " , '" + SqlText(liFamilyItem.Sex) + "' " : " '" + SqlText(liFamilyItem.Sex) + "' ");
                }

            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Makes a value fit inside single quotes by doubling each quote, and turns null into empty
        /// text. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return (sValue ?? "").Replace("'", "''");
        }

        /// <summary>
        /// A value that parses as a 64-bit integer is returned unquoted; anything else becomes a
        /// quoted, escaped text literal. Example: "42" stays 42, while "4a" becomes '4a'.
        /// </summary>
        private static string SqlNumber(string sValue)
        {
            long lValue;
            if (long.TryParse(sValue, out lValue))
                return sValue;

            return "'" + SqlText(sValue) + "'";
        }
    }
}
