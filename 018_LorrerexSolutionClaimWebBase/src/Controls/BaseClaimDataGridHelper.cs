/*
 * Builds SQL filter fragments, prepares a BaseClaimDataGrid for one claim transaction, checks the
 * row being edited for required and positive values, and refreshes drop-down lists and text boxes
 * when selections change. InitialDataGrid hands DropDownListManager.Get, the two delegates and
 * this class's three change handlers to the grid, so those properties must be set before it is
 * called. Template XML rows and group-field rows from GroupFieldManager together decide which
 * fields are required, skipped, enabled or disabled for the current sub-claim. The grid's own
 * Condition is built from the transaction number plus whatever fragment ManageReSubmitEvent or
 * GetStatus produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Web.Controls;
using Lorrerex.Misc;
using Lorrerex.Shared;
using static Lorrerex.Shared.Resource;
using Lorrerex.Data;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Claim.Business;

namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    public class BaseClaimDataGridHelper : BaseControlBagePage
    {
        /// <summary>
        /// Its Get method is passed to the grid as the drop-down data source in InitialDataGrid, so
        /// a null value fails there.
        /// </summary>
        public DropDownListManager DropDownListManager { get; set; }
        /// <summary>
        /// Copied onto the grid as ToSetControlStatus during InitialDataGrid.
        /// </summary>
        public BaseClaimDataGrid.SetControlStatusDelegate DelegateControlStatus { get; set; }
        public BaseClaimDataGrid.CheckRequiredFieldDelegate DelegateCheckRequiredField { get; set; }

        /// <summary>
        /// Appends a STATUS filter based on the current approver level of transNo, keeping whatever
        /// append already held; for example level 0 adds "STATUS is null or STATUS=''" and level 2
        /// adds " and STATUS='2'".
        /// </summary>
        public void ManageReSubmitEvent(bool isAdmin, string empNo, string transNo, string supNo, ref string append)
        {
            var transMgr = new TransManager(Credential, ClaimToken);
            var approverLevel = transMgr.GetCurrentApproverLevel("", transNo, false);

            append += approverLevel < 1 ? " and (STATUS is null or STATUS='')"
                             : " and STATUS='" + approverLevel.ToString() + "'";
        }

        /// <summary>
        /// Replaces append with a CLAIM_APPROVED filter instead of adding to it: "A" gives 1, "R"
        /// gives 0, and any other status, null included, gives "is null"; a null append is left
        /// untouched.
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

        /// <summary>
        /// Copies the page tokens and settings onto the grid, then calls Initialize to hook up the
        /// drop-down source, the provider's before-update handler and the change handlers below;
        /// the result is always true.
        /// </summary>
        public bool InitialDataGrid(DbToken dbToken, ClaimProvider provider, BaseClaimDataGrid dataGrid, Actor actor, string claimCode, string empNo, string append, bool isTravelRequest, bool isTravelRequestDetail, bool isReloadReSubmit = false)
        {
            string transNo = provider.ClaimCard.TransNo;
            bool initSuccess = true;
            dataGrid.Actor = actor;
            dataGrid.DbToken = dbToken;
            dataGrid.ClaimToken = ClaimToken;
            dataGrid.Credential = Credential;
            dataGrid.SignInToken = SignInToken;
            dataGrid.IsTravelRequest = isTravelRequest;
            dataGrid.EmpNo = empNo;
            dataGrid.TransNo = transNo;
            dataGrid.ClaimCode = claimCode;
            // Quotes in the transaction number are doubled, so O'N becomes O''N, and a null number
            // yields TRANS_NO=''; append is added unescaped after it.
            dataGrid.Condition = " TRANS_NO='" + (transNo ?? string.Empty).Replace("'", "''") + "' " + append;
            dataGrid.TableName = isTravelRequestDetail ? "TRV_TRANS_DTL" : "MEDICAL";
            dataGrid.TemplateName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + provider.ClaimCard.ClaimCodeDetail.TemplateFileName + ".xml");
            dataGrid.ToSetControlStatus = DelegateControlStatus;   //設定控制項狀態
            dataGrid.ToCheckRequiredField = DelegateCheckRequiredField;
            dataGrid.UpdateResubmit = provider.UpdateResubmitRecord;
            dataGrid.Initialize(DropDownListManager.Get, provider.DataGrid_BeforeUpdate, OnSubClaimIndexChanged, OnParentIndexChanged, OnDropDownIndexChanged);
            return initSuccess;
        }

        /// <summary>
        /// Checks only the row at grid.EditItemIndex and stops at the first failure, returning
        /// false with errorMessage set; it returns true when the grid has no items or its data set
        /// is empty.
        /// </summary>
        public bool CheckRequiredField(BaseClaimDataGrid grid, ref string errorMessage, bool isTravelRequest)
        {
            bool blnSubCode = false;
            string reqField = string.Empty;
            Control ctr = grid.NamingContainer;
            if (grid.Items.Count > 0)
            {
                DataTable dtTemplate = grid.Template_Load(ctr.Page, grid.TemplateName);
                DataView dv = grid.DataAdapter.DS.Tables[0].DefaultView;
                DataView dvTemplate = dtTemplate.DefaultView;
                dtTemplate.CaseSensitive = false;
                // Only columns visible in the view and editable in the form are kept in this view;
                // the loop below walks this filtered view.
                dvTemplate.RowFilter = " ViewFolder='true' and EditForm='true' ";

                string claimCode = string.Empty;
                DataView dvSubNot = null;   // sub_claim <> SubCode
                DataView dvSubRequired = null;   // sub_claim = SubCode and IS_REQUIRED=true
                DataTable dtGrpField = null;  // all group fields of the claim code
                CodeManager cdMgr = new CodeManager(Credential);
                TemplateManager tmplMgr = new TemplateManager(Credential, ClaimToken);

                if (dv.Count > 0)
                {
                    if (!isTravelRequest)
                    {
                        // For travel requests claimCode stays empty, so the transport check and
                        // the template lookup below receive an empty code.
                        claimCode = ((HiddenField)ctr.FindControl("hidClaimCode")).Value;
                        if (claimCode.Contains("["))  // "TransGrp4[TransGrp_Detail]"
                            claimCode = claimCode.Split('[')[1].Replace("]", "");
                        // SUBCODE is read only when the column exists; an empty value leaves
                        // blnSubCode false and both sub-claim views null.
                        string sSubCode = dv.Table.Columns.Contains("SUBCODE") ? dv[grid.EditItemIndex]["SUBCODE"].ToTrim() : "";
                        if (!string.IsNullOrEmpty(sSubCode))
                        {
                            blnSubCode = true;
                            GroupFieldManager grpFieldMgr = new GroupFieldManager(Credential);
                            dtGrpField = grpFieldMgr.GetGroupField(claimCode);
                            // Group fields owned by other sub-claims; these are skipped even when
                            // the template marks them required.
                            dvSubNot = new DataView(dtGrpField) { RowFilter = " SUB_CLAIM<>'" + sSubCode + "' " };
                            dvSubRequired = new DataView(dtGrpField) { RowFilter = " SUB_CLAIM='" + sSubCode + "' and IS_REQUIRED=true " };
                        }
                    }

                    bool blnValidate = true;
                    var blnTransport = cdMgr.IsTransportClaim(claimCode);
                    var dsValidate = tmplMgr.GetTemplateByClaimCode(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath), claimCode);
                    DataTable dtTemplateInfo = dsValidate.Tables["TemplateInfo"];
                    // Validate defaults to true and changes only when the TemplateInfo table has a
                    // row and a Validate column.
                    if (dtTemplateInfo != null && dtTemplateInfo.Rows.Count > 0)
                    {
                        if (dtTemplateInfo.Columns.Contains("Validate"))
                        {
                            blnValidate = dtTemplateInfo.Rows[0]["Validate"].ToBoolean();
                        }
                    }

                    if (!blnTransport)
                    {
                        // A zero receipt amount fails at once for non-transport claims; the
                        // message uses the template's header text, or "Receipt Amount" when no
                        // template row names that field.
                        if (blnValidate && dv[grid.EditItemIndex]["RECEIPT_AMOUNT"].ToDouble() == 0)
                        {
                            var dvRecAmt = new DataView(dtTemplate) { RowFilter = " UseField='RECEIPT_AMOUNT' " };
                            string RecAmt = "Receipt Amount";
                            if (dvRecAmt.Count > 0)
                                RecAmt = dvRecAmt[0].Row["HeaderText"].ToTrim();
                            errorMessage = string.Format(Messages.Alert.RequireInput, RecAmt);
                            return false;
                        }
                    }

                    // The filtered view is copied to a table so that index i matches the row whose
                    // HeaderText ValidateField reports.
                    dtTemplate = dvTemplate.ToTable();
                    for (int i = 0; i < dtTemplate.Rows.Count; i++)
                    {
                        string sKey = dtTemplate.Rows[i]["UseField"].ToTrimUp();
                        // A field is skipped when the template doesn't require it and the current
                        // sub-claim doesn't list it as required.
                        if (!dtTemplate.Rows[i]["Required"].ToBoolean() && !sKey.GetFieldNameExisted(dvSubRequired))
                        {
                            // jump
                        }
                        else
                        {
                            // A field required for the current sub-claim is validated here; if it
                            // passes, it is found again in the full group-field list below and
                            // skipped, so it is checked once.
                            if (blnSubCode)
                            {
                                if (sKey.GetFieldNameExisted(dvSubRequired))
                                {  //do checking
                                    if (!ValidateField(sKey, ref dv, grid, i, ref errorMessage, dtTemplate, reqField)) return false;
                                }
                                else if (sKey.GetFieldNameExisted(dvSubNot))
                                {  // jump Required check
                                    continue;
                                }
                            }

                            if (!string.IsNullOrEmpty(sKey))
                            {
                                if (blnSubCode)
                                {
                                    // Clearing the filter makes the view cover every group field
                                    // of the claim. A template-required field that belongs to any
                                    // sub-claim is therefore skipped, so only fields outside the
                                    // group-field list reach the check below.
                                    dtGrpField.DefaultView.RowFilter = string.Empty;
                                    if (sKey.GetFieldNameExisted(dtGrpField.DefaultView))
                                    {
                                        continue;
                                    }
                                }
                            }
                            if (!ValidateField(sKey, ref dv, grid, i, ref errorMessage, dtTemplate, reqField)) return false;
                        }
                    }  // end for dtTemplate
                }  // end if dv.Count 
            }

            Panel pnlCtr = (Panel)ctr.FindControl("pnlHeaderUserControl");
            if (pnlCtr != null && pnlCtr.HasControls())
            {
            }

            return true;
        }  //  end CheckRequiredField

        /// <summary>
        /// Runs two checks in turn; if both fail, the required-field message replaces the
        /// greater-than-zero message. Reads the edit row by position in the underlying table, not
        /// in the view.
        /// </summary>
        private bool ValidateField(string field, ref DataView dv, BaseClaimDataGrid grid, int i, ref string errorMessage, DataTable dtTemplate, string requiredField)
        {
            bool returnValue = true;
            // ForeignCurrency, GST_AMT, Exchange_rate cannot equal 0
            if ((field.Contains("GST_AMOUNT") || field.Contains("EXCHANGE_RATE") || field.Contains("FOREIGN_CURRENCY"))
                || (field.StartsWith("CURRENCY") && field.Equals("CURRENCY_CODE")==false))
            {
                if (dv.Table.Rows[grid.EditItemIndex][field].ToDouble() <= 0)
                {
                    errorMessage = string.Format("{0} must be greater than {1}.", dtTemplate.Rows[i]["HeaderText"].ToTrim(), "zero");
                    returnValue = false;
                }
            }

            // A blank value, or exactly the string "  :  ", counts as not entered.
            if (string.IsNullOrEmpty(dv.Table.Rows[grid.EditItemIndex][field].ToTrim())
                || dv.Table.Rows[grid.EditItemIndex][field].Equals("  :  "))
            {
                requiredField = dtTemplate.Rows[i]["HeaderText"].ToTrim();
                errorMessage = string.Format(Messages.Alert.RequireInput, requiredField);
                returnValue = false;
            }

            return returnValue;
        }  // End ValidateField

        /// <summary>
        /// Disables the controls of fields owned by other sub-claims first, then enables those of
        /// subClaim. A field listed under both ends up enabled because the enabling pass runs
        /// second.
        /// </summary>
        public void SetControlStatus(string claimCode, string subClaim, DataGridItem e)
        {
            GroupFieldManager groupFieldMgr = new GroupFieldManager(Credential);
            DataTable dtColumn = groupFieldMgr.GetGroupField(claimCode);
            SetStatus(dtColumn, e, subClaim, "<>", false);      // "SUB_CLAIM<>'" + subClaim + "'"
            SetStatus(dtColumn, e, subClaim, "=", true);     // "SUB_CLAIM='" + subClaim + "'"
        }  // end SetControlStatus

        private void SetStatus(DataTable dtColumn, DataGridItem e, string subClaim, string sOperator, bool enable)
        {
            DataView dv = dtColumn.DefaultView;
            // The filter is set on the table's shared DefaultView and remains in place after the
            // method returns.
            dv.RowFilter = " SUB_CLAIM " + sOperator + " '" + subClaim + "'";
            if (dv.Count > 0)
            {
                for (int iNot = 0; iNot < dv.Count; iNot++)
                {
                    string field = dv[iNot].Row["FIELD"].ToTrim();
                    if (field.ToUpper().Contains("FILE"))
                    {
                        // The control must be a WebControl or the cast throws; fields with no
                        // matching control in the row are skipped.
                        WebControl wc = (WebControl)e.FindControl(field);
                        if (wc != null) wc.Enabled = enable;
                    }
                    else
                    {
                        WebControl wc = (WebControl)e.FindControl(field);
                        if (wc != null) wc.Enabled = enable;
                    }
                }  // end for
            }  // end if
        }  // end SetStatus

        /// <summary>
        /// Rebinds ddl to the category list with a blank CODE/DESC row added and sorted by DESC,
        /// then stores the bound view in Session under "ddlt". It does nothing when the token has
        /// no SubCategory or the category is empty.
        /// </summary>
        public void OnSubClaimIndexChanged(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, string category, string selected, ref DropDownList ddl)
        {
            if (string.IsNullOrEmpty(this.ClaimToken.SubCategory) || string.IsNullOrEmpty(category)) return;

            DropDownListManager manager = new DropDownListManager(Credential, ClaimToken);
            var dv = manager.Get(category, claimCode, prm);
            DataRowView row = dv.AddNew();
            row["CODE"] = "";
            row["DESC"] = "";
            row.EndEdit();
            dv.Sort = "DESC";
            ddl.DataSource = dv;
            ddl.DataTextField = "DESC";           // get Category_1, not CODE
            ddl.DataValueField = "CODE";
            ddl.DataBind();
            // Setting a value that is not among the bound codes makes ASP.NET throw, so selected
            // must be an existing code or empty.
            ddl.SelectedValue = selected;
            HttpContext.Current.Session["ddlt"] = ddl.DataSource;
        }  // end SubClaimIndexChanged

        public void OnParentIndexChanged(object sender, EventArgs e,
        Dictionary<string, object> prm, string claimCode,
        List<string> category, List<string> selected,
        int parent, int child,
        ref List<DropDownList> ddl,
        List<TextBox> txt = null)
        {
            // category, selected and ddl are parallel lists indexed by child; only the child list
            // is rebuilt, and its view is stored under "ddlt" plus the index, for example "ddlt2"
            // for child 2.
            if (string.IsNullOrEmpty(this.ClaimToken.ParentChildCode) || string.IsNullOrEmpty(category[child])) return;
            DropDownListManager manager = new DropDownListManager(Credential, ClaimToken);
            var dv = manager.Get(category[child], claimCode, prm);
            DataRowView row = dv.AddNew();
            row["CODE"] = "";
            row["DESC"] = "";
            row.EndEdit();
            dv.Sort = "DESC";
            ddl[child].DataSource = dv;
            ddl[child].DataTextField = "DESC";           // get Category_1, not CODE
            ddl[child].DataValueField = "CODE";
            ddl[child].DataBind();
            ddl[child].SelectedValue = selected[child];
            HttpContext.Current.Session["ddlt" + child.ToString()] = ddl[child].DataSource;
        }  // end ParentIndexChanged

        public void OnDropDownIndexChanged(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, string category, string selected, TextBox txt)
        {
            // Does nothing unless the token enables text updates on drop-down change and a value
            // is selected.
            if (!this.ClaimToken.EnableDropDownChangeText || string.IsNullOrEmpty(selected)) return;
            DropDownListManager mgr = new DropDownListManager(Credential, ClaimToken);
            DataTable dt = mgr.Get(category, claimCode, prm).ToTable();
            // Puts the DESC of the first row whose CODE equals selected into txt; when no row
            // matches, the text becomes null.
            txt.Text = dt.AsEnumerable().Where(dr => dr.Field<string>("CODE").Equals(selected)).Select(dr => dr.Field<string>("DESC")).FirstOrDefault();
        }
    }
}
