/*
 * Lets an admin define a stored set of where-clause conditions under a query code. On first load
 * it builds field metadata from the field table, keeping only EMPLOYEE rows sorted by heading, and
 * emits it as script lines and option tags. The browser posts the edited conditions back in a
 * hidden field as rows split by "###", with pipe-separated columns in each row. Saving compares
 * the posted row ids with the rows already stored under the code, deletes ids no longer posted,
 * updates or inserts the rest, then closes the hosting dialog and reloads the parent. Static web
 * methods serve code lists, stored conditions and employee matches to page script, each using a
 * credential built from the session sign-in token.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("ADMIN")]
    public class BaseSqlWhereBuilder : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected TextBox txtQueryCode;
        protected Literal litFieldList;
        protected HtmlInputHidden hidQueryCode;
        protected HtmlInputHidden hidResult;
        /// <summary>
        /// Holds the posted conditions. Each "###"-separated row is status, field, operator, value,
        /// status2, relation, id and an optional description. Rows with fewer than seven parts are
        /// skipped.
        /// </summary>
        protected HtmlInputHidden hidArrValue;
        /// <summary>
        /// Carries the action query-string value across the postback. Only "Add" (any case) changes
        /// saving, by refusing a code that already has rows.
        /// </summary>
        protected HtmlInputHidden hidAction;
        protected Button btnSave;
        protected Literal litFieldType;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The query string and field lists are read only on the first request. On the Save
            // postback the control values come back from the form.
            if (!Page.IsPostBack)
            {
                if (!string.IsNullOrEmpty(Request["code"]))
                {
                    txtQueryCode.Text = Request["code"];
                    // With a code supplied the box is locked, so every row saved in this session
                    // uses that code.
                    txtQueryCode.ReadOnly = true;
                }

                if (!string.IsNullOrEmpty(Request["action"]))
                {
                    hidAction.Value = Request["action"];
                }

                InitControls();
            }
        }

        /// <summary>
        /// Builds both literals in one pass over the filtered fields. For example, a field X of
        /// type A that has a CODE row and heading Dept becomes h.put("X", "A|select|Dept"); plus
        /// &lt;option value="X"&gt;Dept&lt;/option&gt;.
        /// </summary>
        private void InitControls()
        {
            StringBuilder sbFieldType = new StringBuilder(1024);
            StringBuilder sbFieldList = new StringBuilder(1024);

            DataTable dtFields = new SqlWhereBuilderHandler().GetFields();

            if (dtFields != null && dtFields.Rows.Count > 0)
            {
                // ToTable copies the filtered, sorted view, so iteration follows heading order
                // while dtFields stays whole for the CODE lookup below.
                DataView dvFields = new DataView(dtFields) { RowFilter = "DATABASE1='EMPLOYEE'", Sort = "HEADING asc" }; 
                foreach(DataRow dr in dvFields.ToTable().Rows)
                {
                    // Defaults to a plain input. Only type A fields that have a CODE row switch to
                    // select.
                    string sTyle = "input";
                    string sHeading = dr["HEADING"].ToTrim();
                    string sType = dr["TYPE1"].ToTrim();

                    if (sType.Equals("A", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A row with DATABASE1 CODE whose CODE equals this field's name marks the
                        // field as having a code list.
                        DataRow[] drCodes = dtFields.Select("DATABASE1='CODE' and CODE='" + dr["FIELD"].ToTrim() + "'");

                        if (drCodes.Length > 0)
                            sTyle = "select";
                    }

                    sbFieldType.AppendLine(string.Format("h.put(\"{0}\", \"{1}|{2}|{3}\");", dr["FIELD"].ToTrim(), sType, sTyle, sHeading));
                    sbFieldList.AppendLine(string.Format("<option value=\"{0}\">{1}</option>", dr["FIELD"].ToTrim(), sHeading));
               }
            }

            // When the field table is null or empty, both literals are set to empty strings.
            litFieldType.Text = sbFieldType.ToString();
            litFieldList.Text = sbFieldList.ToString();
        }

        /// <summary>
        /// Steps run in order: duplicate check, deletion of stale rows, then upserts. An empty
        /// hidArrValue skips all of them but still registers the dialog-close script.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(hidArrValue.Value))
            {
                string sAction = hidAction.Value.Trim();

                List<string> lstOldId = new List<string>();

                QueryHandler queryHandler = new QueryHandler(Credential);

                // Every row already stored under the code supplies the baseline ids used to decide
                // deletions.
                DataTable dtOld = queryHandler.Get<QueryEntity>(new QueryParam() { Query = { Code = txtQueryCode.Text } });

                if (dtOld != null)
                {
                    lstOldId.AddRange(from DataRow dr in dtOld.Rows select dr["Id"].ToString());

                    // In Add mode any existing row means the code is taken. The method clears the
                    // code box and returns before anything is deleted or written, and no close
                    // script is registered, so the dialog stays open.
                    if (sAction.Equals("Add", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (dtOld.Rows.Count > 0)
                        {
                            MsgBox.Prompt(Page, "Query Code " + txtQueryCode.Text + " already exists.");
                            txtQueryCode.Text = "";
                            return;
                        }
                    }
                }



                string[] arrValue = hidArrValue.Value.Split(new[] { "###" }, StringSplitOptions.None);

                // Collects the non-empty seventh-column ids. Posted rows with a blank id are new
                // and will be inserted further down.
                List<string> lstId = (from sQuery in arrValue select sQuery.Split('|') into sArrQuery where sArrQuery.Length >= 7 select sArrQuery[6].Trim() into sId where !string.IsNullOrEmpty(sId) select sId).ToList();

                // Deletion is considered only when the stored and posted id counts differ.
                if (lstOldId.Count != lstId.Count)
                {
                    // Joins the stored ids missing from the post with commas. For example, stored
                    // 4,5,6 and posted 4,6 give "5".
                    string sDeleteId = (from t in lstOldId where !lstId.Contains(t) select t).Aggregate(string.Empty, (current, t) => current + (current.Length == 0 ? t : "," + t));

                    if (!string.IsNullOrEmpty(sDeleteId))
                    {
                        int iResult = queryHandler.Delete(false,"", sDeleteId);
                    }
                }

                foreach (string sQuery in arrValue)
                {
                    string[] arrQuery = sQuery.Split('|');

                    if (arrQuery.Length < 7) continue;

                    string sStatus = arrQuery[0];
                    string sField = arrQuery[1];
                    string sOp = arrQuery[2];
                    string sValue = arrQuery[3];
                    string sStatus2 = arrQuery[4];
                    string sRelation = arrQuery[5];

                    // A null from ToIntNull sends the row to Insert. Any other value updates the
                    // row with that Id.
                    int? iId = arrQuery[6].ToIntNull();

                    // The description column is optional, so a row with exactly seven parts saves
                    // with an empty description.
                    string sDesc = arrQuery.Length > 7 ? arrQuery[7].Trim() : string.Empty;

                    QueryEntity entity = new QueryEntity()
                    {
                        Code = txtQueryCode.Text,
                        Field = sField,
                        Op = sOp,
                        Value = sValue,
                        Status = sStatus,
                        Status2 = sStatus2,
                        Relation = sRelation,
                        Description = sDesc
                    };

                    int result;

                    if (iId != null)
                    {
                        entity.Id = iId;
                        result = queryHandler.Update<QueryEntity>(entity);
                    }
                    else
                    {
                        result = queryHandler.Insert<QueryEntity>(entity);
                    }

                    // A negative result stops the loop with a message. Rows written before it stay
                    // written, and no close script is registered.
                    if (result < 0)
                    {
                        MsgBox.Prompt(Page, "Failed to save data.");
                        return;
                    }
                }
            }

            #region Dialog Close

            // Asks the parent window to close its dialogs and reload, so the page behind the
            // dialog shows the saved conditions.
            var sScript = "function CloseMsgBox(){ window.parent.$CloseAllDialog();parent.window.location.reload();}\r\n";
            sScript += "window.setTimeout('CloseMsgBox()', 10);\r\n";

            ClientScript.RegisterClientScriptBlock(typeof(Page), "UiDialogBoxClose",
                                                   "<script type='text/javascript'>" + sScript + "</script>");

            #endregion
        }

        /// <summary>
        /// Finds the CODE row whose CODE equals the field and takes its FIELD value as the code
        /// category. It then returns that category's codes and descriptions. It returns null when
        /// no such row exists. Single quotes are doubled for the filter syntax, so O'Neil becomes
        /// O''Neil.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static List<CodeEntity> GetCodes(string field)
        {
            string sCategory = string.Empty;
            SqlWhereBuilderHandler handler = new SqlWhereBuilderHandler();

            DataTable dtFields = handler.GetFields();

            if (dtFields != null)
            {
                DataRow[] drCodes = dtFields.Select("DATABASE1='CODE' and CODE='" + (field ?? string.Empty).Replace("'", "''") + "'");

                if (drCodes.Length > 0)
                {
                    sCategory = drCodes[0]["FIELD"].ToTrim();
                }
            }

            if (string.IsNullOrEmpty(sCategory)) return null;

            CodeParam param = new CodeParam()
            {
                Query = { 
                    Category = sCategory
                }
            };

            // A static web method has no page instance, so the credential is built from the
            // session through a fresh SqlWhereBuilderHandler.
            CodeHandler codeHandler = new CodeHandler(handler.Credential);

            DataTable dtResult = codeHandler.Get(param);

            return (from m in dtResult.AsEnumerable() select new CodeEntity {Code = m.Field<string>("CODE").ToTrim(),Description = m.Field<string>("DESC")}).ToList();
        }

        /// <summary>
        /// Returns the stored conditions for a code in the editor's shape: STATUS becomes
        /// BracketStart, STATUS2 becomes BracketEnd and RELATION becomes AndField. It returns null
        /// for an empty code or when no table comes back.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static List<TableFieldEntity> GetQueries(string queryCode)
        {
            if (string.IsNullOrEmpty(queryCode)) return null;

            QueryParam param = new QueryParam()
            {
                Query =
                    {
                        Code = queryCode
                    }
            };

            QueryHandler queryHandler = new QueryHandler(new SqlWhereBuilderHandler().Credential);

            DataTable dtResult = queryHandler.Get<QueryEntity>(param);

            if (dtResult != null)
            {
                return (from m in dtResult.AsEnumerable() select new TableFieldEntity
                {
                    // The integer ID goes out as text, the same form the save path later splits
                    // back out of the seventh column.
                    BracketStart = m.Field<string>("STATUS").ToTrim(),
                    AndField = m.Field<string>("RELATION").ToTrim(),
                    Field = m.Field<string>("FIELD").ToTrim(),
                    Operator = m.Field<string>("OP").ToTrim(),
                    Value = m.Field<string>("VALUE").ToTrim(),
                    BracketEnd = m.Field<string>("STATUS2").ToTrim(),
                    Id = m.Field<int>("ID").ToTrim()
                }).ToList();
            }

            return null;
        }

        /// <summary>
        /// Passes the caller's text as the employee subquery and returns employee numbers and
        /// names. It returns null when the handler gives no table.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static List<EmpEntity> GetEmployees(string sql)
        {
            EmpParam param = new EmpParam()
            {
                Base =
                    {
                        SubQuery = sql
                    },
                Field = EmpParam.Fields.EMP_NO_AND_NAME
            };

            EmpHandler empHandler = new EmpHandler(new SqlWhereBuilderHandler().Credential);

            DataTable dtResult = empHandler.Get(param);

            if (dtResult != null)
            {
                return (from m in dtResult.AsEnumerable()
                        select new EmpEntity
                        {
                            EmpNo = m.Field<string>("EMP_NO").ToTrim(),
                            EmpName = m.Field<string>("EMP_NAME").ToTrim()
                        }).ToList();
            }

            return null;
        }


    }

    /// <summary>
    /// Shape of one stored condition as sent to the client. It also serves as the type argument
    /// when GetFields loads the field table.
    /// </summary>
    public class TableFieldEntity
    {
        public string BracketStart { get; set; }
        public string AndField { get; set; }
        public string Field { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
        public string BracketEnd { get; set; }
        public string Id { get; set; }
    }

    /// <summary>
    /// Gives the page and the static web methods a field table and a credential without needing a
    /// page instance.
    /// </summary>
    public class SqlWhereBuilderHandler
    {
        /// <summary>
        /// Builds a new token on each read by copying fields from the session SignInToken. If the
        /// session holds none, the property access throws NullReferenceException.
        /// </summary>
        public CredentialToken Credential
        {
            get
            {
                return new CredentialToken()
                {
                    Company = SignInToken.Company,
                    Module = SignInToken.Module,
                    Period = SignInToken.Period,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Role = SignInToken.Role
                };
            }
        }

        protected SignInToken SignInToken
        {
            get
            {
                return (System.Web.HttpContext.Current.Session["SignInToken"] as SignInToken);
            }
        }

        /// <summary>
        /// Loads the field table and replaces null or blank QUERYNO values with "999", so " "
        /// becomes "999". AcceptChanges then marks those edits as unchanged.
        /// </summary>
        public DataTable GetFields()
        {
            DataTable dtResult = new BaseHandler(Credential).Get<TableFieldEntity>(new TableFieldParam());

            if (dtResult != null)
            {
                foreach (DataRow dr in dtResult.Rows)
                {
                    dr["QUERYNO"] = (dr["QUERYNO"] != DBNull.Value && dr["QUERYNO"].ToTrim().Length > 0 ? dr["QUERYNO"].ToTrim() : "999");
                }

                dtResult.AcceptChanges();
            }
                

            return dtResult;
         }
    }
}
