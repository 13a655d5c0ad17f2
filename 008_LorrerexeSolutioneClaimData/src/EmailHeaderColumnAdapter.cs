/*
 * Reads, deletes, inserts and updates rows of EMAILHEADERCOLUMN, the column list that belongs to
 * an e-mail header, using a DbConnect the caller passes by ref. Each method builds its SQL with
 * dbConn.ParamSyntax placeholders and a matching parameter dictionary, so the names in the SQL
 * text and the dictionary keys must agree. Reads fill a named table in dbConn.dbDataSet and map
 * its rows to EmailHeaderColumnItem. On failure, Delete and Update copy dbConn.ErrMsg into ErrMsg.
 */
using System.Data;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data {
    public class EmailHeaderColumnAdapter : BaseAdapter {

        public class Query {
            public int HeaderColID;
            public string HeaderColField;
            public string Table;
            public string HeaderColDesc;
            public int HeaderID;

            public Query() {
            }
        }

        public class Parameter {
            public EmailHeaderColumnAdapter.Field Field;
            public EmailHeaderColumnAdapter.GroupBy GroupBy;
            public EmailHeaderColumnAdapter.OrderBy OrderBy;
            public EmailHeaderColumnAdapter.Query Query = new EmailHeaderColumnAdapter.Query();
        }
        public enum OrderBy {
            EmailHeaderName,
            EmailHeaderId
        }

        /// <summary>
        /// Returns the columns of header id, or null when the query fails or finds no rows. The
        /// subquery ties the result to EMAILHEADER, so with id above zero, columns come back only
        /// if a header row with that id exists.
        /// </summary>
        public IEnumerable<EmailHeaderColumnItem> GetEmailHeaderColItem(ref DbConnect dbConn, int id) {
            Dictionary<string, object> p = new Dictionary<string, object>();
            string sql = @"SELECT EMAIL_HEADER_COLUMN_ID,EMAIL_HEADER_COLUMN_FIELD,EMAIL_HEADER_COLUMN_TABLE,EMAIL_HEADER_COLUMN_DESC,EMAIL_HEADER_ID
                            FROM EMAILHEADERCOLUMN C WHERE C.EMAIL_HEADER_ID = ";
            if (id > 0) {
                sql += " (SELECT EMAIL_HEADER_ID FROM EMAILHEADER ";
                p.Add("EMAIL_HEADER_ID", id);
                sql += " WHERE EMAIL_HEADER_ID = " + dbConn.ParamSyntax + "EMAIL_HEADER_ID)";
            } else {
                // With id of zero or less, the subquery selects only headers whose id is null, so
                // the outer equality compares against null. Under standard SQL that matches no
                // row, and the method returns null.
                sql += " (SELECT EMAIL_HEADER_ID FROM EMAILHEADER WHERE EMAIL_HEADER_ID IS NULL)";
            }
            if (!dbConn.OpenTable(sql, false, "dtHeaderCol", p)) return null;
            DataTable dt = dbConn.dbDataSet.Tables["dtHeaderCol"];

            if (dt != null && dt.Rows.Count > 0) {
                return dt.ToCollection<EmailHeaderColumnItem>();
            } else return null;
        }

        /// <summary>
        /// Removes one column row by its own EMAIL_HEADER_COLUMN_ID. Removing all columns of a
        /// header is done by EmailHeaderSetupAdapter.DeleteEmailHeaderCol, which keys on
        /// EMAIL_HEADER_ID instead.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, int id) {
            Dictionary<string, object> p = new System.Collections.Generic.Dictionary<string, object> { 
            { "EMAIL_HEADER_COLUMN_ID",id}
            };
            string sql = "DELETE FROM EMAILHEADERCOLUMN WHERE EMAIL_HEADER_COLUMN_ID = " + dbConn.ParamSyntax + "EMAIL_HEADER_COLUMN_ID";
            EmailHeaderColumnItem o = new EmailHeaderColumnItem();
            if (!dbConn.ExecuteNonQuery(sql, false, p, true, o, "Delete Email Header Col")) {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            } else return true;

        }

        /// <summary>
        /// Adds a column row with only EMAIL_HEADER_ID set, and Update can then write its field,
        /// table and description. Unlike Delete and Update, a failure here does not copy
        /// dbConn.ErrMsg into ErrMsg.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, string sHeaderId) {

            Dictionary<string, object> p = new System.Collections.Generic.Dictionary<string, object> { 
            { "EMAIL_HEADER_ID",sHeaderId}
            };
            string sql = "INSERT INTO EMAILHEADERCOLUMN(EMAIL_HEADER_ID) VALUES(" + dbConn.ParamSyntax + "EMAIL_HEADER_ID)";
            return dbConn.ExecuteNonQuery(sql, false, p);
        }

        /// <summary>
        /// Overwrites all four data columns of the row whose EMAIL_HEADER_COLUMN_ID equals
        /// iHeaderColID, including the owning EMAIL_HEADER_ID. Every field of the item must
        /// therefore be filled, not just the ones being changed.
        /// </summary>
        public bool Update(ref DbConnect dbConn, EmailHeaderColumnItem eMailHeaderColItem) {
            Dictionary<string, object> p = new System.Collections.Generic.Dictionary<string, object> { 
            { "EMAIL_HEADER_COLUMN_FIELD",eMailHeaderColItem.sHeaderColField}
            ,{ "EMAIL_HEADER_COLUMN_TABLE",eMailHeaderColItem.sTable}
            ,{ "EMAIL_HEADER_COLUMN_DESC",eMailHeaderColItem.sHeaderColDesc}
            ,{ "EMAIL_HEADER_ID",eMailHeaderColItem.iHeaderID}
            ,{ "EMAIL_HEADER_COLUMN_ID",eMailHeaderColItem.iHeaderColID}
            };
            string sql = "update EMAILHEADERCOLUMN set EMAIL_HEADER_COLUMN_FIELD = "
                        + dbConn.ParamSyntax + "EMAIL_HEADER_COLUMN_FIELD,EMAIL_HEADER_COLUMN_TABLE= "
                        + dbConn.ParamSyntax + "EMAIL_HEADER_COLUMN_TABLE ,EMAIL_HEADER_COLUMN_DESC = "
                        + dbConn.ParamSyntax + "EMAIL_HEADER_COLUMN_DESC,EMAIL_HEADER_ID = "
                        + dbConn.ParamSyntax + "EMAIL_HEADER_ID where EMAIL_HEADER_COLUMN_ID = "
                        + dbConn.ParamSyntax + "EMAIL_HEADER_COLUMN_ID";
            if (!dbConn.ExecuteNonQuery(sql, false, p, true, eMailHeaderColItem, "Update eMail Header Col")) {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            } else return true;

        }



    }
}
