/*
 * Lets a user edit a saved employee filter: an ordered list of conditions (brackets, field,
 * operator, value and an and/or relation) stored under a query code through QueryAdapter. On first
 * load the page reads the code and the action from the query string. It writes the employee fields
 * from RTABLE into two literals: a script map of each field's type and control, and an option
 * list. The browser then calls the AjaxPro methods to fetch a query's stored rows, a field's code
 * list and the employees a saved query matches. On save the posted rows are updated by id,
 * inserted or deleted, and a script closes the parent fancybox and reloads the parent page.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using System.Text;

namespace Lorrerex.eSolution.Setup
{
    public partial class SqlWhereBuilder : BasePage
    {
        /// <summary>
        /// Adapters shared by the methods below. Each caller opens and closes DbConn around its own
        /// calls, and reads the results back from DbConn.dbDataSet by table name.
        /// </summary>
        QueryAdapter adpQuery = new QueryAdapter();
        CodeAdapter adpCode = new CodeAdapter();
        EmpAdapter adpEmp = new EmpAdapter();

        /// <summary>
        /// ViewState key under which GetFieldTable caches the RTABLE rows.
        /// </summary>
        private string sViewStateFieldTable = "ViewStateFieldTable";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, so the proxies for the AjaxPro
            // methods below are emitted into the page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(SqlWhereBuilder));
            if (!IsPostBack)
            {
                string sQueryCode = string.Empty;
                if (!string.IsNullOrEmpty(Request["code"]))
                {
                    sQueryCode = Request["code"];
                    // An existing code arrives in the query string and is locked, so a save edits
                    // that code's rows; without it the user types a new code.
                    txtQueryCode.ReadOnly = true;
                }

                //檢查目前的狀態
                string sAction = string.Empty;
                if (!string.IsNullOrEmpty(Request["action"]))
                {
                    sAction = Request["action"];
                }
                // Kept in a hidden field so btnSave_Click still has the action after postback;
                // only "Add" changes its behavior there.
                hidAction.Value = sAction;

                txtQueryCode.Text = sQueryCode;
                InitializeData();
            }
        }

        /// <summary>
        /// Builds the client-side field list from RTABLE rows whose DATABASE1 is EMPLOYEE, ordered
        /// by QUERYNO. Each field gives one script line h.put("FIELD", "TYPE|control|HEADING") and
        /// one option tag. For example, a type A field EDU that also has a CODE row with CODE EDU
        /// yields "A|select|" plus its heading; any other field gets "input".
        /// </summary>
        private void InitializeData()
        {
            StringBuilder sb2 = new StringBuilder(1024);
            StringBuilder sb4 = new StringBuilder(1024);
            DataTable dt = GetFieldTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                DataView dvEmp = new DataView(dt);
                dvEmp.RowFilter = "DATABASE1='EMPLOYEE'";
                dvEmp.Sort = "QUERYNO asc";
                foreach (DataRow row in dvEmp.ToTable().Rows)
                {
                    string sControlType = "input";
                    string sHeading = row["HEADING"].ToString().Trim();
                    string sType = row["TYPE1"].ToString().Trim();
                    if (sType.Equals("A", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A CODE row's CODE column names the employee field it supplies values
                        // for, the same lookup GetCodeTable makes. Such fields therefore get a
                        // drop-down filled from that code list.
                        DataRow[] rFinds = dt.Select("DATABASE1='CODE' and CODE='" + row["FIELD"].ToString().Trim() + "'");
                        if (rFinds.Length > 0) sControlType = "select";
                    }
                    sb2.AppendLine("h.put(\"" + row["FIELD"].ToString().Trim() + "\", \"" + sType + "|" + sControlType + "|" + sHeading + "\");");
                    sb4.AppendLine("<option value=\"" + row["FIELD"].ToString().Trim() + "\">" + sHeading + "</option>");
                }

                DataView dvCode = new DataView(dt);
                dvCode.RowFilter = "DATABASE1='CODE'";
            }

            
            // Both literals are set even when no rows were found, which leaves them empty.
            this.litFieldType.Text = sb2.ToString();
            this.litFieldList.Text = sb4.ToString();
        }

        /// <summary>
        /// Loads the QUERY rows for a code and, when any exist, shows the first row's CODE in the
        /// text box. The rows are read after the connection closes because they stay in
        /// DbConn.dbDataSet.
        /// </summary>
        private void InitializeControl(string sQueryCode)
        {
            string tableName = "QueryTable";
            QueryAdapter.Parameter adpInfo = new QueryAdapter.Parameter();
            adpInfo.Query.Code = sQueryCode;

            base.OpenDB();
            bool isSuccess = adpQuery.Open(ref DbConn, tableName, adpInfo);
            base.CloseDB();
            if (!isSuccess)
            {
            }

            DataTable dtQueryCode = DbConn.dbDataSet.Tables[tableName];
            if (dtQueryCode != null && dtQueryCode.Rows.Count > 0)
            {
                txtQueryCode.Text = dtQueryCode.Rows[0]["CODE"].ToString().Trim();
            }
        }

        /// <summary>
        /// Saves the rows posted in hidArrValue under the code in txtQueryCode. Rows are separated
        /// by "###". Each row has pipe-separated parts: bracket start, field, operator, value,
        /// bracket end, relation, id and an optional description.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string sMsg = hidArrValue.Value;
            if (!string.IsNullOrEmpty(sMsg))
            {
                string sAction = hidAction.Value.Trim();
                QueryAdapter.Parameter adpInfo = new QueryAdapter.Parameter();
                adpInfo.Query.Code = txtQueryCode.Text;

                ArrayList arrQueryTable = new ArrayList();
                string tableName = "dtQuery";

                base.OpenDB();
                // Loads the code's current rows. The connection stays open until a return path
                // closes it, because the deletes, updates and inserts below reuse it.
                bool isSuccess = adpQuery.Open(ref DbConn, tableName, adpInfo);
                DataSet ds = DbConn.dbDataSet;

                if (ds.Tables[tableName] != null)
                {
                    foreach (DataRow row in ds.Tables[tableName].Rows)
                    {
                        // Ids already stored for this code, compared below with the ids the client
                        // sent back.
                        arrQueryTable.Add(row["Id"].ToString());
                    }

                    if (sAction.Equals("Add", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // An Add for a code that already has rows is refused and the code box is
                        // cleared, so an Add never merges into an existing query.
                        if (ds.Tables[tableName].Rows.Count > 0)
                        {
                            MsgBox.MsgPrompt(this.Page, "Query Code " + txtQueryCode.Text + " already exists.");
                            txtQueryCode.Text = "";
                            base.CloseDB();
                            return;
                        }
                    }
                }

                string[] sArrValue1 = sMsg.Split(new string[] { "###" }, StringSplitOptions.None);
                ArrayList arrQueryTable2 = new ArrayList();
                foreach (string sArrValue in sArrValue1)
                {
                    string[] arrTemp = sArrValue.Split(new char[] { '|' });

                    // Segments with fewer than seven parts, such as an empty one after a trailing
                    // "###", are skipped here and again in the save loop.
                    if (arrTemp.Length < 7) continue;

                    string sId = arrTemp[6].Trim();
                    if (!string.IsNullOrEmpty(sId))
                    {
                        arrQueryTable2.Add(sId);
                    }
                }

                // When the counts differ, stored ids that were not posted back are joined with
                // commas and deleted in one call. For example, stored 5, 6, 7 and posted 5, 7 give
                // "6".
                if (arrQueryTable.Count != arrQueryTable2.Count)
                {
                    string sDeleteId = string.Empty;
                    for (int i = 0; i < arrQueryTable.Count; i++)
                    {
                        if (!arrQueryTable2.Contains(arrQueryTable[i])) 
                            sDeleteId += sDeleteId.Length == 0 ? arrQueryTable[i] : "," + arrQueryTable[i];
                    }

                    if (!string.IsNullOrEmpty(sDeleteId))
                    {
                        isSuccess = adpQuery.Delete(ref DbConn, false, "", sDeleteId);
                    }
                }

                foreach (string sArrValue in sArrValue1)
                {
                    string[] arrTemp = sArrValue.Split(new char[] { '|' });

                    if (arrTemp.Length < 7) continue;

                    string status = arrTemp[0];
                    string Field = arrTemp[1];
                    string OP = arrTemp[2];
                    string Value = arrTemp[3];
                    string status2 = arrTemp[4];
                    string relation = arrTemp[5];
                    string sId = arrTemp[6].Trim();
                    // For example, "(|SALARY|>|1000|)|and|12|High pay" updates row 12 with
                    // description "High pay". When the seventh part is blank, the row is inserted
                    // instead.
                    string desc = arrTemp.Length > 7 ? arrTemp[7].Trim() : string.Empty;

                    QueryCodeItem adpInfo1 = new QueryCodeItem();
                    adpInfo1.Code = txtQueryCode.Text;
                    adpInfo1.Field = Field;
                    adpInfo1.OP = OP;
                    adpInfo1.Value = Value;
                    adpInfo1.Status = status;
                    adpInfo1.Status2 = status2;
                    adpInfo1.Relation = relation;
                    adpInfo1.Desc = desc;
                    isSuccess = true;
                    if (!string.IsNullOrEmpty(sId))
                    {
                        adpInfo1.Id = sId;
                        isSuccess = adpQuery.Update(ref DbConn, false, adpInfo1);
                    }
                    else
                    {
                        isSuccess = adpQuery.Insert(ref DbConn, false, adpInfo1);
                    }
                    // The first failing row stops the loop and skips the closing script, and rows
                    // saved before it stay saved.
                    if (!isSuccess)
                    {
                        MsgBox.MsgPrompt(this.Page, "Failed to save data." + adpQuery.ErrMsg);
                        base.CloseDB();
                        return;
                    }
                }
                base.CloseDB();
            }

            // Reached after a save, or at once when nothing was posted. The timeout runs
            // CloseMsgBox after the block is registered; it closes the parent's fancybox and
            // reloads the parent page.
            string sScript;
            sScript = "function CloseMsgBox(){ parent.$.fancybox.close();parent.window.location.href = parent.window.location.href;}\r\n";
            sScript += "window.setTimeout('CloseMsgBox()', 10);\r\n";
            this.ClientScript.RegisterClientScriptBlock(typeof(Page), "FancyboxClose", "<script type='text/javascript'>" + sScript + "</script>");
        }

        /// <summary>
        /// Returns RTABLE's field definitions from ViewState when cached, otherwise from the
        /// database. When the read fails it returns null and caches nothing.
        /// </summary>
        private DataTable GetFieldTable()
        {
            if (this.ViewState[sViewStateFieldTable] != null) return this.ViewState[sViewStateFieldTable] as DataTable;

            string sSql = "select NO,HEADING,DATABASE1,FIELD,CODE,TYPE1,QUERYNO from RTABLE order by DATABASE1,QUERYNO";
            string tableName = "dtRTable";

            base.OpenDB();
            bool isSuccess = DbConn.OpenTable(sSql, tableName);
            base.CloseDB();

            if (!isSuccess)
            {
                return null;
            }
            else
            {
                if (DbConn.dbDataSet.Tables[tableName] != null)
                {
                    foreach (DataRow row in DbConn.dbDataSet.Tables[tableName].Rows)
                    {
                        // A null or blank QUERYNO becomes "999", so every row has a sort key for
                        // InitializeData. AcceptChanges then marks these edits as unchanged rows.
                        row["QUERYNO"] = (row["QUERYNO"] != DBNull.Value && row["QUERYNO"].ToString().Trim().Length > 0) ? row["QUERYNO"].ToString().Trim() : "999";
                    }
                    DbConn.dbDataSet.Tables[tableName].AcceptChanges();
                }

                // The cached table is kept in the page's ViewState, so postbacks that reach this
                // method reuse it instead of querying RTABLE again.
                this.ViewState[sViewStateFieldTable] = DbConn.dbDataSet.Tables[tableName];
                return DbConn.dbDataSet.Tables[tableName];
            }
        }

        /// <summary>
        /// Called from the browser with a field name. It finds the RTABLE row whose DATABASE1 is
        /// CODE and whose CODE equals that name, with quotes doubled for the filter, and takes that
        /// row's FIELD as the code category. It returns null when no row matches or the load fails;
        /// otherwise it returns the category's codes with CODE and DESC trimmed.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public DataTable GetCodeTable(string sField)
        {
            string sCategory = string.Empty;
            DataTable dtField = GetFieldTable();
            if (dtField != null)
            {
                DataRow[] fRows = dtField.Select("DATABASE1='CODE' and CODE='" + (sField ?? string.Empty).Replace("'", "''") + "'");
                if (fRows.Length > 0)
                {
                    sCategory = fRows[0]["FIELD"].ToString().Trim();
                }
            }

            if (string.IsNullOrEmpty(sCategory)) return null;

            string tableName = "dtCode";

            CodeAdapter.Parameter p = new CodeAdapter.Parameter();
            p.Query.Category = sCategory;

            base.OpenDB();
            bool isSuccess = adpCode.Open(ref DbConn, tableName, p);
            base.CloseDB();
            if (!isSuccess)
            {
                return null;
            }
            else
            {
                if (DbConn.dbDataSet.Tables[tableName] != null)
                {
                    foreach (DataRow row in DbConn.dbDataSet.Tables[tableName].Rows)
                    {
                        row["CODE"] = row["CODE"].ToString().Trim();
                        row["DESC"] = row["DESC"].ToString().Trim();
                    }
                    DbConn.dbDataSet.Tables[tableName].AcceptChanges();
                }

                return DbConn.dbDataSet.Tables[tableName];
            }
        }

        /// <summary>
        /// Returns a code's stored rows renamed for the browser: STATUS and STATUS2 become the
        /// brackets, RELATION is lowercased and FIELD is uppercased. It returns null for an empty
        /// code; when no table was loaded, it returns a table that has only columns.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public DataTable GetQueryTable(string sQueryCode)
        {
            if (string.IsNullOrEmpty(sQueryCode)) return null;

            QueryAdapter.Parameter adpInfo = new QueryAdapter.Parameter();
            adpInfo.Query.Code = sQueryCode;

            string tableName = "dtQuery";
            base.OpenDB();
            bool isSuccess = adpQuery.Open(ref DbConn, tableName, adpInfo);
            base.CloseDB();
            if (!isSuccess)
            {
            }

            DataTable dt = DbConn.dbDataSet.Tables[tableName];
            DataTable dt1 = new DataTable();
            dt1.Columns.Add("BracketStart");
            dt1.Columns.Add("AndField");
            dt1.Columns.Add("Field");
            dt1.Columns.Add("Operator");
            dt1.Columns.Add("Value");
            dt1.Columns.Add("BracketEnd");
            dt1.Columns.Add("Id");

            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    DataRow newRow = dt1.NewRow();
                    newRow["BracketStart"] = row["STATUS"].ToString().Trim();
                    newRow["AndField"] = row["RELATION"].ToString().Trim().ToLower();
                    newRow["Field"] = row["FIELD"].ToString().Trim().ToUpper();
                    newRow["Operator"] = row["OP"].ToString().Trim();
                    newRow["Value"] = row["VALUE"].ToString().Trim();
                    newRow["BracketEnd"] = row["STATUS2"].ToString().Trim();
                    // The Id goes back to the client and returns as the seventh part in
                    // btnSave_Click, where it selects an update over an insert.
                    newRow["Id"] = row["ID"].ToString();
                    dt1.Rows.Add(newRow);
                }
            }

            return dt1;
        }

        /// <summary>
        /// Returns the employees for a saved query, with EMP_NO and EMP_NAME trimmed, or null when
        /// the load fails. An empty code leaves SubQueryString empty.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public DataTable GetEmpResultTable(string sQueryCode)
        {
            EmpAdapter.Parameter adpEmpInfo = new EmpAdapter.Parameter();
            adpEmpInfo.Field = EmpAdapter.Field.EmpNo;

            string tableName = "dtEmp";
            base.OpenDB();
            // the employees of a saved query: its condition is built here from its QUERY rows, not taken from the client
            adpEmpInfo.Query.SubQueryString = string.IsNullOrEmpty(sQueryCode) ? string.Empty : adpQuery.GetSubQuery(ref DbConn, sQueryCode);
            bool isSuccess = adpEmp.Open(ref DbConn, tableName, adpEmpInfo);
            base.CloseDB();
            if (!isSuccess)
            {
                string sMsg = "Failed to load data." + DbConn.ErrMsg;
            }
            else
            {
                DataTable dt = DbConn.dbDataSet.Tables[tableName];
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        row["EMP_NO"] = row["EMP_NO"].ToString().Trim();
                        row["EMP_NAME"] = row["EMP_NAME"].ToString().Trim();
                    }
                    dt.AcceptChanges();
                }
                return dt;
            }

            return null;
        }
    }
}
