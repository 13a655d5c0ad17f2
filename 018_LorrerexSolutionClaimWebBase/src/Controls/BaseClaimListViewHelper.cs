/*
 * Builds the list view that shows and edits the detail rows of one claim transaction, and helps it
 * validate and display those rows. InitialListView passes in the filter condition, table, template
 * and the three properties' delegates, and hands it this class's dropdown handlers.
 * ManageReSubmitEvent and GetStatus build the status clause callers pass as append.
 * CheckRequiredField and SetControlStatus use the group-field table of a claim code, read by
 * GroupFieldManager. Fields tied to the chosen sub-claim are required and enabled, and fields tied
 * to other sub-claims are skipped and disabled. The dropdown handlers rebind lists from
 * DropDownListManager and keep the bound view in Session.
 */
namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    #region using

    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.Misc;
    using Lorrerex.Solution.Claim.Business;
    using Lorrerex.Solution.Claim.Business.Managers;
    using Lorrerex.Solution.Claim.Core.Utils;
    using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
    using Lorrerex.Solution.Web.Base;
    using Lorrerex.DbUtil;

    using Lorrerex.Solution.Claim.Core;

    using static Lorrerex.Shared.Resource;
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using Lorrerex.Solution.Claim.Core.Tokens;

    #endregion using

    #region class BaseClaimListViewHelper : BaseControlBagePage

    /// <summary>
    /// Credential and ClaimToken come from the base class's session-backed properties, so every
    /// method needs an active session holding a sign-in token.
    /// </summary>
    public class BaseClaimListViewHelper : BaseControlBagePage
    {

        #region Properties

        #region DropDownListManager

        /// <summary>
        /// Gets or sets DropDownListManager.
        /// </summary>
        public DropDownListManager DropDownListManager
        {
            get;
            set;
        }

        #endregion DropDownListManager

        #region DelegateControlStatus

        /// <summary>
        /// Gets or sets DelegateControlStatus.
        /// </summary>
        public BaseClaimListView.SetControlStatusDelegate DelegateControlStatus
        {
            get;
            set;
        }

        #endregion DelegateControlStatus

        #region DelegateCheckRequiredField

        /// <summary>
        /// Gets or sets DelegateCheckRequiredField.
        /// </summary>
        public BaseClaimListView.CheckRequiredFieldDelegate DelegateCheckRequiredField
        {
            get;
            set;
        }

        #endregion DelegateCheckRequiredField

        #endregion Properties

        #region Method

        #region Method ManageReSubmitEvent

        /// <summary>
        /// ManageReSubmitEvent
        /// </summary>
        /// <param name="isAdmin"></param>
        /// <param name="empNo"></param>
        /// <param name="transNo"></param>
        /// <param name="supNo"></param>
        /// <param name="append"></param>
        public void ManageReSubmitEvent(bool isAdmin, string empNo, string transNo, string supNo, ref string append)
        {
            // Builds a STATUS clause from the transaction's current approver level and adds it to
            // append. A level below 1 matches rows with no status. Level 2 adds " and STATUS='2'".
            var tranMg = new TransManager(Credential, ClaimToken);
            int appLvl = tranMg.GetCurrentApproverLevel(string.Empty, transNo, false);
            append = append + (appLvl < 1 ? " and (STATUS is null or STATUS='')" : " and STATUS='" + appLvl + "'");
        }

        #endregion Method ManageReSubmitEvent

        #region Method GetStatus

        /// <summary>
        /// Replaces append with an approval clause instead of adding to it, and does nothing when
        /// append is null. "A" gives CLAIM_APPROVED=1, "R" gives 0, and any other status, null
        /// included, gives "is null".
        /// </summary>
        public void GetStatus(ref string append, string status)
        {
            if (append != null)
            {
                switch (status)
                {
                    case "A":
                        append = " and CLAIM_APPROVED=1";
                        break;
                    case "R":
                        append = " and CLAIM_APPROVED=0 ";
                        break;
                    default:
                        append = " and CLAIM_APPROVED is null ";
                        break;
                }
            }
        }

        #endregion Method GetStatus

        #region Method InitialListView

        /// <summary>
        /// InitialListView
        /// </summary>
        /// <param name="dbToken"></param>
        /// <param name="provider"></param>
        /// <param name="listView"></param>
        /// <param name="lblSum"></param>
        /// <param name="actor"></param>
        /// <param name="claimCode"></param>
        /// <param name="empNo"></param>
        /// <param name="append"></param>
        /// <param name="isTravelRequest"></param>
        /// <param name="isTravelRequestDetail"></param>
        /// <param name="isReloadReSubmit"></param>
        /// <returns></returns>
        public bool InitialListView(DbToken dbToken,
                                      ClaimProvider provider,
                                      BaseClaimListView listView,
                                      Label lblSum,
                                      Actor actor,
                                      string claimCode,
                                      string empNo,
                                      string append,
                                      bool isTravelRequest,
                                      bool isTravelRequestDetail,
            bool isReloadReSubmit = false)
        {
            var result = true;
            string transNo = provider.ClaimCard.TransNo;

            listView.Sum = lblSum;
            listView.Actor = actor;
            listView.DbToken = dbToken;
            listView.ClaimToken = ClaimToken;
            listView.Credential = Credential;
            listView.SignInToken = SignInToken;
            listView.IsTravelRequest = isTravelRequest;
            listView.EmpNo = empNo;
            listView.TransNo = transNo;
            listView.ClaimCode = claimCode;
            // The transaction number is escaped before it goes between quotes. With append " and
            // CLAIM_APPROVED=1", transaction T001 gives " TRANS_NO='T001'  and CLAIM_APPROVED=1".
            listView.Condition = " TRANS_NO='" + EscapeLiteral(transNo) + "' " + append;
            listView.TableName = isTravelRequestDetail ? "TRV_TRANS_DTL" : "MEDICAL";

            // The template XML name comes from the claim code's detail record. It is resolved
            // under the template folder, so ABC becomes <template path>ABC.xml mapped to a server
            // path.
            listView.TemplateName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath
                                                              + provider.ClaimCard.ClaimCodeDetail.TemplateFileName + ".xml");

            listView.ToSetControlStatus = DelegateControlStatus;
            listView.ToCheckRequiredField = DelegateCheckRequiredField;
            listView.UpdateResubmit = provider.UpdateResubmitRecord;
            listView.ToGetList = DropDownListManager.Get;
            // Initialize receives the dropdown source, the provider's before-update hook and this
            // class's three change handlers. The earlier assignments set the properties before it
            // runs.
            listView.Initialize(DropDownListManager.Get, provider.ListView_BeforeUpdate, OnSubClaimIndexChanged, OnParentIndexChanged, OnDropDownIndexChanged);

            return result;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted filter or SQL literal,
        /// and turns null into an empty string. O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        #endregion Method InitialListView

        #region Method CheckRequiredField

        /// <summary>
        /// CheckRequiredField
        /// </summary>
        /// <param name="list"></param>
        /// <param name="errorMessage"></param>
        /// <param name="isTravelRequest"></param>
        /// <returns></returns>
        public bool CheckRequiredField(BaseClaimListView list, ref string errorMessage, bool isTravelRequest)
        {
            // Returns false with errorMessage set on the first missing value. It returns true when
            // the list has no items or the data view is empty.
            var findGroupField = false;
            string requiredField = string.Empty;
            Control ctrlParent = list.NamingContainer;
            if (list.Items.Count > 0)
            {
                string claimCode = string.Empty;

                DataTable dtTemplate = list.Template_Load(ctrlParent.Page, list.TemplateName);
                DataView dvField = list.DataAdapter.DS.Tables[0].DefaultView;
                DataView dvTemplate = dtTemplate.DefaultView;
                dtTemplate.CaseSensitive = false;
                // Only template fields that are both shown in the view and editable on the form
                // are checked for required values.
                dvTemplate.RowFilter = " ViewFolder='true' and EditForm='true' ";

                var subClaim = string.Empty;
                DataView dvGroupField = null;
                DataView dvNotGroupField = null;
                DataTable tableGroupField = null;

                var groupManager = new GroupFieldManager(Credential);

                if (!isTravelRequest)
                {
                    claimCode = ((Label)ctrlParent.FindControl("lblClaimCode")).Text;

                    // A bracketed label keeps only the code inside the brackets. "Meal [ML01]"
                    // splits to "ML01]" and then becomes "ML01".
                    if (claimCode.Contains("["))
                        claimCode = claimCode.Split('[')[1].Replace("]", "");

                    subClaim = ((HiddenField)ctrlParent.FindControl("hidSubClaim")).Value.Trim();

                    // With a sub-claim chosen, two views over the group-field table split the
                    // fields: those tied to this sub-claim and marked required, and those tied to
                    // other sub-claims.
                    if (!string.IsNullOrEmpty(subClaim))
                    {
                        findGroupField = true;

                        tableGroupField = groupManager.GetGroupField(claimCode);
                        dvNotGroupField = tableGroupField.DefaultView;
                        dvNotGroupField.RowFilter = " SUB_CLAIM<>'" + EscapeLiteral(subClaim) + "' ";
                        var table = groupManager.GetGroupField(claimCode);
                        dvGroupField = table.DefaultView;
                        dvGroupField.RowFilter = " SUB_CLAIM='" + EscapeLiteral(subClaim) + "' and IS_REQUIRED=true ";

                    }
                }

                if (dvField.Count > 0)
                {
                    bool isValid = true;

                    var templateManager = new TemplateManager(Credential, ClaimToken);

                    var codeManager = new CodeManager(Credential);

                    var isTransport = codeManager.IsTransportClaim(claimCode);

                    var dataSet = templateManager.GetTemplateByClaimCode(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath), claimCode);
                    var templateInfoTable = dataSet.Tables["TemplateInfo"];

                    if (templateInfoTable != null && templateInfoTable.Rows.Count > 0)
                    {
                        if (templateInfoTable.Columns.Contains("Validate"))
                        {
                            // The template's Validate flag, when present, can turn off the
                            // receipt-amount check below.
                            isValid = templateInfoTable.Rows[0]["Validate"].ToBoolean();
                        }
                    }

                    // Transport claims skip the receipt check. Otherwise any row whose
                    // RECEIPT_AMOUNT converts to 0 fails. The message uses the template's header
                    // for that field, or "Receipt Amount" when the template has no such field.
                    if (!isTransport)
                    {
                        for (int _r = 0; _r < dvField.Count; _r++)
                        {
                            if (!isValid) break;

                            if (dvField[_r]["RECEIPT_AMOUNT"].ToDouble() == 0)
                            {
                                DataView dv = new DataView(dtTemplate)
                                {
                                    RowFilter = " UseField='RECEIPT_AMOUNT' "
                                };
                                string RECEIPT_AMOUNT = "Receipt Amount";

                                if (dv.Count > 0)
                                    RECEIPT_AMOUNT = dv[0].Row["HeaderText"].ToTrim();

                                errorMessage = string.Format(Messages.Alert.RequireInput, RECEIPT_AMOUNT);
                                return false;
                            }
                        }
                    }

                    // The filtered template rows become a new table, so _r indexes only viewable,
                    // editable fields. ValidateField uses that same index to read the header text.
                    dtTemplate = dvTemplate.ToTable();
                    for (int _r = 0; _r < dtTemplate.Rows.Count; _r++)
                    {
                        string fieldName = dtTemplate.Rows[_r]["UseField"].ToTrimUp();

                        // A field is checked when the template marks it required or when it is
                        // required for the chosen sub-claim.
                        if ((dtTemplate.Rows[_r]["Required"].ToBoolean()
                             || DataUtil.GetFieldNameExisted(fieldName, dvGroupField)))
                        {
                            if (findGroupField)
                            {
                                if (DataUtil.GetFieldNameExisted(fieldName, dvGroupField))
                                {
                                    if (!ValidateField(fieldName, ref dvField, list, _r, ref errorMessage, dtTemplate, requiredField)) return false;
                                }
                                else if (DataUtil.GetFieldNameExisted(fieldName, dvNotGroupField)) continue;
                            }

                            if (!string.IsNullOrEmpty(fieldName))
                            {
                                if (findGroupField)
                                {
                                    // Clearing this filter also clears dvNotGroupField's filter,
                                    // because that view is the same table's DefaultView. The next
                                    // check then skips any field listed in the group table for any
                                    // sub-claim.
                                    tableGroupField.DefaultView.RowFilter = string.Empty;
                                    if (DataUtil.GetFieldNameExisted(fieldName, dvNotGroupField)) continue;
                                }
                            }

                            #region 驗證欄位是否有值

                            if (!ValidateField(fieldName, ref dvField, list, _r, ref errorMessage, dtTemplate, requiredField)) return false;

                            #endregion 驗證欄位是否有值
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the row being edited (list.EditIndex), not row i. Row i of dtTemplate supplies
        /// only the header text for the message.
        /// </summary>
        private bool ValidateField(string field, ref DataView dv, BaseClaimListView list, int i, ref string errorMessage, DataTable dtTemplate, string requiredField)
        {
            bool isValid = true;

            // GST, exchange-rate and foreign-currency fields, and CURRENCY* fields other than
            // CURRENCY_CODE, must be above zero. A value of 0 or -5 gives "<Header> must be
            // greater than zero."
            if ((field.Contains("GST_AMOUNT")
                     || field.Contains("EXCHANGE_RATE")
                     || field.Contains("FOREIGN_CURRENCY"))
                    || (field.StartsWith("CURRENCY") && !field.Equals("CURRENCY_CODE")))
            {
                if (dv.Table.Rows[list.EditIndex][field].ToDouble() <= 0)
                {
                    errorMessage = string.Format("{0} must be greater than {1}.",
                                                    dtTemplate.Rows[i]["HeaderText"].ToTrim(),
                                                    "zero");
                    isValid = false;
                }
            }
            // An empty value, or the text "  :  ", counts as missing. When both checks fail, this
            // message replaces the zero-value message.
            if (string.IsNullOrEmpty(dv.Table.Rows[list.EditIndex][field].ToTrim())
                || dv.Table.Rows[list.EditIndex][field].ToTrim().Equals("  :  "))
            {
                requiredField = dtTemplate.Rows[i]["HeaderText"].ToTrim();
                errorMessage = string.Format(Messages.Alert.RequireInput, requiredField);
                isValid = false;
            }

            return isValid;
        }
        #endregion Method CheckRequiredField

        #region Method SetControlStatus

        /// <summary>
        /// SetControlStatus
        /// </summary>
        /// <param name="claimCode"></param>
        /// <param name="subClaim"></param>
        /// <param name="e"></param>
        public void SetControlStatus(string claimCode, string subClaim, ListViewItem e)
        {
            // Disabling runs before enabling. A field listed for both the chosen and another
            // sub-claim therefore ends up enabled.
            var manager = new GroupFieldManager(Credential);
            DataTable dtColumn = manager.GetGroupField(claimCode);

            // disable
            SetStatus(dtColumn, e, subClaim, "<>", false);

            // enable
            SetStatus(dtColumn, e, subClaim, "=", true);

        }

        /// <summary>
        /// sOperator is "=" or "&lt;&gt;". Each matching FIELD value names a control in the list
        /// item, and a control that is not found is ignored. A found control that is not a
        /// WebControl makes the cast throw.
        /// </summary>
        private void SetStatus(DataTable dtColumn, ListViewItem e, string subClaim, string sOperator, bool enable)
        {
            var dv = dtColumn.DefaultView;
            dv.RowFilter = " SUB_CLAIM " + sOperator + " '" + EscapeLiteral(subClaim.Trim()) + "'";
            if (dv.Count > 0)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    string fieldName = dv[i].Row["FIELD"].ToTrim();
                    if (fieldName.ToUpper().Contains("FILE"))
                    {
                        WebControl file = (WebControl)e.FindControl(fieldName);
                        if (file != null)
                            file.Enabled = enable;
                    }
                    else
                    {
                        WebControl fieldNameControl = (WebControl)e.FindControl(fieldName);
                        if (fieldNameControl != null)
                            fieldNameControl.Enabled = enable;
                    }
                }
            }
        }

        #endregion Method SetControlStatus: List<string>

        #region OnSubClaimIndexChanged

        /// <summary>
        /// Does nothing unless the claim token has a sub-category and a category is given.
        /// Otherwise it rebinds ddl to the category's codes for this claim code.
        /// </summary>
        public void OnSubClaimIndexChanged(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode,
                                            string category, string selected, ref DropDownList ddl)
        {
            if (string.IsNullOrEmpty(ClaimToken.SubCategory) || string.IsNullOrEmpty(category)) return;
            var manager = new DropDownListManager(Credential, ClaimToken);

            DataView dv = manager.Get(category, claimCode, prm);
            // Adds a blank CODE/DESC row to the view. Sorting by DESC places that empty
            // description first, so the list offers an empty choice.
            var row = dv.AddNew();
            row["CODE"] = "";
            row["DESC"] = "";
            row.EndEdit();

            dv.Sort = "DESC";
            ddl.DataSource = dv;
            ddl.DataTextField = "DESC";
            ddl.DataValueField = "CODE";
            ddl.DataBind();
            // ASP.NET rejects a SelectedValue that is not among the bound codes, so selected must
            // be a listed code or empty.
            ddl.SelectedValue = selected;

            // The bound view is kept in Session under "ddlt" so it can be reused after the
            // postback.
            HttpContext.Current.Session["ddlt"] = ddl.DataSource;
        }

        #endregion OnSubClaimIndexChanged

        #region OnParentIndexChanged

        /// <summary>
        /// Works like OnSubClaimIndexChanged, but only on the dropdown at index child of ddl, using
        /// category[child] and selected[child]. It needs a ParentChildCode on the claim token.
        /// </summary>
        public void OnParentIndexChanged(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode,
                                         List<string> category, List<string> selected, int parent, int child,
                                         ref List<DropDownList> ddl, List<TextBox> txt = null)
        {
            if (string.IsNullOrEmpty(ClaimToken.ParentChildCode) || string.IsNullOrEmpty(category[child])) return;
            var manager = new DropDownListManager(Credential, ClaimToken);

            DataView dv = manager.Get(category[child], claimCode, prm);
            var row = dv.AddNew();
            row["CODE"] = "";
            row["DESC"] = "";
            row.EndEdit();

            dv.Sort = "DESC";
            ddl[child].DataSource = dv;
            ddl[child].DataTextField = "DESC";
            ddl[child].DataValueField = "CODE";
            ddl[child].DataBind();
            ddl[child].SelectedValue = selected[child];

            // Each child list has its own session key. For child 2 the key is "ddlt2".
            HttpContext.Current.Session["ddlt" + child] = ddl[child].DataSource;
        }

        #endregion OnParentIndexChanged

        #region OnDropDownIndexChanged

        /// <summary>
        /// Fills txt with the description of the selected code when the claim token enables this.
        /// If no row has that CODE, txt gets null.
        /// </summary>
        public void OnDropDownIndexChanged(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode,
                                           string category, string selected, TextBox txt)
        {
            if (!ClaimToken.EnableDropDownChangeText || string.IsNullOrEmpty(selected)) return;
            var manager = new DropDownListManager(Credential, ClaimToken);

            DataTable dt = manager.Get(category, claimCode, prm).ToTable();
            txt.Text = (from dr in dt.AsEnumerable()
                        where dr.Field<string>("CODE").Equals(selected)
                        select dr.Field<string>("DESC")).FirstOrDefault();
        }

        #endregion OnDropDownIndexChanged

        #endregion Method
    }

    #endregion class BaseClaimListViewHelper : BaseControlBagePage

}
