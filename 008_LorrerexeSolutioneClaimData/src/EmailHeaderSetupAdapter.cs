/*
 * Backs the e-mail header setup in two ways: it reads and writes EMAILHEADER rows, and it builds
 * lists of fields a header can use. GetHeaderTable offers two sources, MEDICAL and EMPLOYEE.
 * GetFieldFromTable turns the chosen source into a field list by reflecting over EmailMedTableItem
 * or EmailEmpTableItem and reading each property's Column attribute. Database methods take the
 * DbConnect by ref and build SQL with ParamSyntax placeholders, and Delete and Update leave
 * dbConn.ErrMsg in ErrMsg on failure. Delete removes the header row before its EMAILHEADERCOLUMN
 * rows.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using System.Reflection;

namespace Lorrerex.eSolution.eClaim.Data {
    public class EmailHeaderSetupAdapter : BaseAdapter {
        public enum OrderBy {
            EmailHeaderName,
            EmailHeaderId
        }

        public class Parameter {
            public EmailHeaderSetupAdapter.Field Field;
            public EmailHeaderSetupAdapter.GroupBy GroupBy;
            public EmailHeaderSetupAdapter.OrderBy OrderBy;
            public EmailHeaderSetupAdapter.Query Query = new Query();
        }

        /// <summary>
        /// Query is a struct, so the new Query() in Parameter gives each Parameter its own copy
        /// with zero and null fields.
        /// </summary>
        public struct Query {
            public int EmailHeaderId;
            public string EmailHeaderName;
            public string EmailHeaderTitle;
        }

        public void EnsureDefaultHeaderExist() {
        }
        /// <summary>
        /// Picks the field list by name after trimming. "EMPLOYEE" in any case, such as " employee
        /// ", gives the employee table. Any other non-blank name, "MEDICAL" or anything else, gives
        /// the medical table, and a blank name returns null. sTableName must not be null, because
        /// Trim is called on it.
        /// </summary>
        public DataTable GetFieldFromTable(string sTableName) {
            DataTable dtHeader = null;
            if (!string.IsNullOrEmpty(sTableName.Trim())) {
                dtHeader = (sTableName.Trim().ToUpper().Equals("EMPLOYEE")) ? this.GetEmailEmpTable() : this.GetEmailMedTable();

            }

            return dtHeader;
        }

        /// <summary>
        /// Builds a two-column table of medical fields with one row per public property of
        /// EmailMedTableItem that carries a Column attribute. ID is the attribute's name, and NAME
        /// is the property name with underscores turned to spaces, so a property Claim_Date shows
        /// as "Claim Date". Properties without the attribute are skipped.
        /// </summary>
        public DataTable GetEmailMedTable() {
            EmailMedTableItem o = new EmailMedTableItem();
            Type objType = o.GetType();

            PropertyInfo[] properties = objType.GetProperties();

            TsList<MethodTableItem> mtc = new TsList<MethodTableItem>();
            foreach (var p in properties) {
                var attrib = Attribute.GetCustomAttributes(p, typeof(Column));
                if (attrib.Length > 0) {
                    // Only the first Column attribute is read if a property has more than one.
                    var attribName = ((Column)attrib[0]).name;
                    mtc.Add(new MethodTableItem(attribName, p.Name.Replace("_", " ")));

                }

            }
            // The explicit conversion turns the list into a DataTable. Its first two columns are
            // renamed so callers can bind to ID and NAME, and the table name matches the ID that
            // GetHeaderTable uses for this source.
            DataTable dtHeader = (DataTable)mtc;
            dtHeader.Columns[0].ColumnName = "ID";
            dtHeader.Columns[1].ColumnName = "NAME";
            dtHeader.TableName = "MEDICAL";

            return dtHeader;
        }

        /// <summary>
        /// Works like GetEmailMedTable, but reflects over EmailEmpTableItem and names the table
        /// EMPLOYEE.
        /// </summary>
        public DataTable GetEmailEmpTable() {
            EmailEmpTableItem o = new EmailEmpTableItem();


            Type objType = o.GetType();

            PropertyInfo[] properties = objType.GetProperties();

            TsList<MethodTableItem> mtc = new TsList<MethodTableItem>();
            foreach (var p in properties) {
                var attrib = Attribute.GetCustomAttributes(p, typeof(Column));
                if (attrib.Length > 0) {
                    var attribName = ((Column)attrib[0]).name;
                    mtc.Add(new MethodTableItem(attribName, p.Name.Replace("_", " ")));

                }

            }
            DataTable dtHeader = (DataTable)mtc;
            dtHeader.Columns[0].ColumnName = "ID";
            dtHeader.Columns[1].ColumnName = "NAME";
            dtHeader.TableName = "EMPLOYEE";

            return dtHeader;
        }

        /// <summary>
        /// Returns the header with that id, or every header when id is zero or less. A null result
        /// means the query failed or found no rows.
        /// </summary>
        public IEnumerable<EmailHeaderItem> GetEmailHeaderItem(ref DbConnect dbConn, int id) {
            Dictionary<string, object> p = new Dictionary<string, object>();
            string sql = "SELECT * FROM EMAILHEADER ";
            if (id > 0) {
                p.Add("EMAIL_HEADER_ID", id);
                sql += " WHERE EMAIL_HEADER_ID =" + dbConn.ParamSyntax + "EMAIL_HEADER_ID ";
            }
            if (!dbConn.OpenTable(sql, false, "dtHeader", p)) return null;
            DataTable dt = dbConn.dbDataSet.Tables["dtHeader"];

            if (dt != null && dt.Rows.Count > 0) {
                return dt.ToCollection<EmailHeaderItem>();
            }
            else return null;
        }

        /// <summary>
        /// The two IDs are the values GetFieldFromTable checks for and the table names the field
        /// methods set. The chosen row's ID can therefore be passed straight to GetFieldFromTable.
        /// </summary>
        public DataTable GetHeaderTable() {
            TsList<MethodTableItem> mtc = new TsList<MethodTableItem>()
                    {
                        new MethodTableItem("MEDICAL","Medical"),
                        new MethodTableItem("EMPLOYEE","Employee")
                        };
            DataTable dtHeader = (DataTable)mtc;
            dtHeader.Columns[0].ColumnName = "ID";
            dtHeader.Columns[1].ColumnName = "NAME";
            return dtHeader;
        }

        /// <summary>
        /// Deletes the header first, and then its columns. If the header delete fails, the columns
        /// are left in place and false is returned.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, string sId) {
            if (this.DeleteEmailHeader(ref dbConn, sId)) {
                return this.DeleteEmailHeaderCol(ref dbConn, sId);
            } else return false;

        }

        public bool DeleteEmailHeader(ref DbConnect dbConn, string sId) {
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("EMAIL_HEADER_ID", sId);
            string sql = "DELETE FROM EMAILHEADER WHERE EMAIL_HEADER_ID = " + dbConn.ParamSyntax + "EMAIL_HEADER_ID";
            EmailHeaderItem o = new EmailHeaderItem();
            if (!dbConn.ExecuteNonQuery(sql, false, p, true, o, "Delete Email Header")) {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            } else return true;

        }

        /// <summary>
        /// Removes every column row that belongs to the header, not one column by its own id.
        /// </summary>
        public bool DeleteEmailHeaderCol(ref DbConnect dbConn, string sId) {
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("EMAIL_HEADER_ID", sId);
            string sql = "DELETE FROM EMAILHEADERCOLUMN WHERE EMAIL_HEADER_ID = " + dbConn.ParamSyntax + "EMAIL_HEADER_ID";
            EmailHeaderColumnItem o = new EmailHeaderColumnItem();
            if (!dbConn.ExecuteNonQuery(sql, false, p, true, o, "Delete Email Header Col")) {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            } else return true;

        }

        /// <summary>
        /// Creates a header with only its name; the title can be set afterwards through Update. A
        /// failure here does not set ErrMsg.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, string sHeaderName) {
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("EMAIL_HEADER_NAME", sHeaderName);
            string sql = "INSERT INTO EMAILHEADER(EMAIL_HEADER_NAME) " +
                        " VALUES(" + dbConn.ParamSyntax + "EMAIL_HEADER_NAME)";
            return dbConn.ExecuteNonQuery(sql, false, p);
        }

        /// <summary>
        /// Takes the title from sHeaderText and the key from iHeaderID. Both name and title of the
        /// matching row are overwritten.
        /// </summary>
        public bool Update(ref DbConnect dbConn, EmailHeaderItem itmEmailHeader) {
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("EMAIL_HEADER_NAME", itmEmailHeader.sHeaderName);
            p.Add("EMAIL_HEADER_TITLE", itmEmailHeader.sHeaderText);
            p.Add("EMAIL_HEADER_ID", itmEmailHeader.iHeaderID);

            string sql = "update EMAILHEADER set EMAIL_HEADER_NAME = "
                        + dbConn.ParamSyntax + "EMAIL_HEADER_NAME,EMAIL_HEADER_TITLE = "
                        + dbConn.ParamSyntax + "EMAIL_HEADER_TITLE  where EMAIL_HEADER_ID = "
                        + dbConn.ParamSyntax + "EMAIL_HEADER_ID";
            if (!dbConn.ExecuteNonQuery(sql, false, p, true, itmEmailHeader, "Update Email Header")) {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            } else return true;

        }
    }
}
