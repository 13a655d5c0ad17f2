/*
 * Validates the row being edited in a TSDataGrid against its column template, checks the fields of
 * the header user control, and switches grid-row controls on or off by transport sub-code.
 * CheckRequiredField reads the edited row by EditItemIndex and loads the template rows that are
 * flagged for the edit form. When the row has a SUBCODE, it uses group-field rows to narrow the
 * checks to that sub-code's fields. Row fields go through ValidateField, and header controls go
 * through RequiredField or inline checks. The first failure returns false with sErrMsg set.
 * SetControlStatus reads the same group-field rows to disable the controls of other sub-codes and
 * enable those of the current one.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.WebDataInput;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public class TsGridHelper
    {
        /// <summary>
        /// Check required field
        /// </summary>
        public bool CheckRequiredField(ref DbConnect dbConn, TSDataGrid grid, ref string sErrMsg,bool bIsTravelRequest)
        {
            // Set only for non-travel requests whose edited row has a non-empty SUBCODE. It is
            // separate from isTransportClaim below, which comes from the claim template adapter.
            bool bIsTransportClaim = false;
            string sSubCode = string.Empty;
            
            // This is a direct cast, so the grid's naming container must be the Page itself. That
            // Page is also where lblClaimCode and pnlHeaderUserControl are looked up.
            Page page = (Page)grid.NamingContainer;
            // With no grid items, the row checks are skipped and only the header controls are
            // validated.
            if (grid.Items.Count > 0)
            {
                DataView dv = grid.DataAdapter.DS.Tables[0].DefaultView;

                DataTable dt = grid.Template_Load(page, grid.Template);
                DataView dvDt = dt.DefaultView;
                // With CaseSensitive off, the filter below also matches 'True' or 'TRUE' as well
                // as 'true'.
                dt.CaseSensitive = false;
                dvDt.RowFilter = "ViewFolder = 'true' AND EditForm = 'true' ";

                string sRequiredField = string.Empty;
                string sClaimCode = "";
                DataView dvField = null;
                DataView dvToCheckField = null;
                DataTable dtColumn = null;

                if (dv.Count > 0)
                {
                    if (!bIsTravelRequest)
                    {
                        sClaimCode = ((Label)(page.FindControl("lblClaimCode"))).Text.Trim();
                        // The edited row is picked by EditItemIndex. SUBCODE is read only when the
                        // data table has that column; otherwise the claim stays non-transport.
                        sSubCode = (dv.Table.Columns.Contains("SUBCODE")) ? dv[grid.EditItemIndex]["SUBCODE"].ToString().Trim() : "";
                        if (!string.IsNullOrEmpty(sSubCode))
                        {
                            bIsTransportClaim = true;
                            // Example: with sSubCode 'B', dvField holds the group fields of every
                            // other sub-code and dvToCheckField holds the fields marked required
                            // under 'B'.
                            dtColumn = new GroupFieldAdapter().GetGroupField(ref dbConn, sClaimCode);
                            //to check condition field
                            dvField = new DataView(dtColumn) { RowFilter = " SUBCODE <> '" + sSubCode + "'" };
                            //field to check the required
                            dvToCheckField = new DataView(dtColumn) { RowFilter = " SUBCODE = '" + sSubCode + "' AND REQUIRED = true" };
                        }
                    }

                    ClaimTemplateAdapter clmTempAdpt = new ClaimTemplateAdapter();
                    // For travel requests sClaimCode is still empty here and is passed as such to
                    // both adapter calls.
                    bool isTransportClaim = clmTempAdpt.GetIsTransportClaim(ref dbConn, sClaimCode);

                    DataSet ds = clmTempAdpt.GetTemplateByClaimCode(
                         ref dbConn, PathHelper.eClaimServerMapPath, sClaimCode
                    );

                    // by default validation on all pages, else depends what is in XML ds
                    bool instValidate = true;
                    // The receipt-amount check is on unless the template's TemplateInfo table has
                    // a Validate column whose first row converts to false.
                    DataTable dtTemplateInfo = ds.Tables["TemplateInfo"];
                    if (dtTemplateInfo != null && dtTemplateInfo.Rows.Count > 0 
                        && dtTemplateInfo.Columns.Contains("Validate"))
                    {
                        instValidate = dtTemplateInfo.Rows[0]["Validate"].ToBoolean();
                    }

                    // if not transport claim then check receipt amount for zero
                    if (!isTransportClaim)
                    {
                        if (instValidate)
                            if (dv[grid.EditItemIndex]["CURRENCY1"].ToDouble() == 0)
                            {
                                // This view has its own filter over all template rows, so the
                                // header text is found even for a CURRENCY1 column not shown on
                                // the edit form. 'Receipt Amount' is used when no row matches.
                                DataView dvCurrency = new DataView(dt) { RowFilter = "UseField = 'CURRENCY1'" };
                                string sHeaderTest = "Receipt Amount";
                                
                                if (dvCurrency.Count > 0)
                                {
                                    sHeaderTest = dvCurrency[0].Row["HeaderText"].ToString().Trim();
                                }
                                
                                sErrMsg = string.Format("Please input {0}.", sHeaderTest);
                                return false;
                            }
                    }

                    // From here dt is the filtered copy. ValidateField receives this same table,
                    // so index i addresses the matching template row for HeaderText.
                    dt = dvDt.ToTable();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string sUseField = dt.Rows[i]["UseField"].ToString().Trim().ToUpper();
                        // A field is considered when the template marks it Required or, for
                        // transport claims, when the group-field table requires it under the
                        // current sub-code.
                        if (dt.Rows[i]["Required"].ToString().Trim().ToUpper() == "TRUE" || Helper.GetFieldNameExisted(sUseField, dvToCheckField))
                        {
                            if (bIsTransportClaim)
                            {
                                // A field required for this sub-code is validated here. If it
                                // passes, control falls through and the group-field lookup below
                                // skips it, so it is not validated twice.
                                if (Helper.GetFieldNameExisted(sUseField, dvToCheckField))
                                {
                                    if (!ValidateField(sUseField, ref dv, grid, i, ref sErrMsg, dt, sRequiredField))
                                    {
                                        return false;
                                    }
                                }
                                else if (Helper.GetFieldNameExisted(sUseField, dvField))
                                {
                                    // Fields that belong only to other sub-codes are not required
                                    // for this row.
                                    continue;
                                }
                            }
                            if (!string.IsNullOrEmpty(sUseField))
                            {
                                if (bIsTransportClaim)
                                {
                                    // Clears the default view's filter so the lookup sees the
                                    // group-field rows of every sub-code. Any field listed there
                                    // is handled only by the sub-code rules above.
                                    dtColumn.DefaultView.RowFilter = string.Empty;
                                    if (Helper.GetFieldNameExisted(sUseField, dtColumn.DefaultView))
                                    {
                                        continue;
                                    }
                                }
                            }
                            // Reached for non-transport claims and for transport fields absent
                            // from every group-field row. The first failing field ends the whole
                            // check.
                            if (!ValidateField(sUseField, ref dv, grid, i, ref sErrMsg, dt, sRequiredField))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            
            // header Controls
            Panel pnlHeaderUserControl = (Panel)page.FindControl("pnlHeaderUserControl");
            if (pnlHeaderUserControl != null && pnlHeaderUserControl.HasControls())
            {
                // The first child control's ID, upper-cased, chooses which header fields are
                // checked. An ID matching no case adds no checks.
                switch(pnlHeaderUserControl.Controls[0].ID.ToUpper())
                {
                    case "UCCATHAYOVERSEA":
                        // Country
                        DropDownList ddlCountry = pnlHeaderUserControl.Controls[0].FindControl("ddlCountry") as DropDownList;
                        // Uses the ddlCountry and txtCostCentre names that ucCyvemexOversea
                        // declares. The country is checked before the cost centre, and the first
                        // empty one stops the check.
                        if (!RequiredField(ref sErrMsg, ddlCountry, "Country")) return false;

                        // Cost Centre
                        TextBox txtCostCentre = pnlHeaderUserControl.Controls[0].FindControl("txtCostCentre") as TextBox;
                        if (!RequiredField(ref sErrMsg, txtCostCentre, "Cost Centre")) return false;
                        break;
                    case "UCCRESTRAVEL":
                        // Estimated Cost Of Airfare Etc.
                        Infragistics.WebUI.WebDataInput.WebCurrencyEdit wceEstimateCost = pnlHeaderUserControl.Controls[0].FindControl("wceEstimateCost") as Infragistics.WebUI.WebDataInput.WebCurrencyEdit;
                        // The check is skipped when the control is missing or is not this
                        // Infragistics type, because 'as' yields null. A value of 0 or less fails.
                        if (wceEstimateCost != null && wceEstimateCost.Value .ToDouble() <= 0)
                        {
                            sErrMsg = "Estimated Cost Must Greater than zero.";
                            return false;
                        }
                        break;
                    case "UCC21OVERSEAS":
                        // The text must be present and below zero. '-150' passes; '0' or '25' fail
                        // with the negative-value message, and blank text fails with the required
                        // message.
                        TextBox txtLessAdv = (TextBox)pnlHeaderUserControl.Controls[0].FindControl("txtLessAdv") as TextBox;
                        if (txtLessAdv != null) 
                        {
                            if (!string.IsNullOrEmpty(txtLessAdv.Text.Trim()))
                            {
                                if (txtLessAdv.Text.Trim().ToDouble() >= 0)
                                {
                                    sErrMsg = "Less Advance Must Be Negative Value.";
                                    return false;
                                }
                            }
                            else
                            {
                                sErrMsg = "Less Advance value is required.";
                                return false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a message template whose {0} becomes 'input' or 'select', and overwrites sErrMsg
        /// even when the check passes. The switch matches the exact runtime type name, so any other
        /// WebControl type, including a subclass, passes.
        /// </summary>
        private bool RequiredField(ref string sErrMsg, WebControl  wc, string sField)
        {
            sErrMsg = "Please {0} " + sField + ".";
            switch (wc.GetType().Name)
            {
                case "TextBox":
                    if (string.IsNullOrEmpty((wc as TextBox).Text.Trim()))
                    {
                        sErrMsg = string.Format(sErrMsg, "input");
                        return false;
                    }
                    break;
                case "DropDownList":
                    // Index 0 is the blank first item and -1 means no selection, so both count as
                    // missing.
                    if ((wc as DropDownList).SelectedIndex < 1)
                    {
                        sErrMsg = string.Format(sErrMsg, "select");
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Checks one field of the edited row, read from dv.Table.Rows by EditItemIndex and column
        /// sUseField, with HeaderText taken from row i of dtTemplage. When both checks fail, the
        /// required-field message, set last, is the one returned.
        /// </summary>
        private bool ValidateField(string sUseField,
            ref DataView dv, TSDataGrid grid, int i, ref string sErrMsg, DataTable dtTemplage, string sRequiredField)
        {
            bool bSuccess = true;

            //check integer fields if it is greater than zero
            if ((sUseField.ToUpper().Trim().StartsWith("CURRENCY") && !sUseField.ToUpper().Trim().Equals("CURRENCY_CODE")) ||
                sUseField.ToUpper().Trim().Contains("EXG_RATE") ||
                sUseField.ToUpper().Trim().Contains("GST_AMOUNT"))
            {
                // Applies to CURRENCY columns other than CURRENCY_CODE and to any column
                // containing EXG_RATE or GST_AMOUNT. For example, CURRENCY2 = 0 fails, while
                // CURRENCY_CODE is skipped.
                if (dv.Table.Rows[grid.EditItemIndex][sUseField].ToDouble() <= 0)
                {
                    sErrMsg = dtTemplage.Rows[i]["HeaderText"].ToString().Trim() +
                        " must greater than zero.";
                    bSuccess = false;
                }
            }

            // DBNull converts to an empty string, so null cells fail here. A value equal to the
            // literal '  :  ' is treated as empty too.
            if (string.IsNullOrEmpty(dv.Table.Rows[grid.EditItemIndex][sUseField].ToString()) ||
                dv.Table.Rows[grid.EditItemIndex][sUseField].ToString().Equals("  :  "))
            {
                sRequiredField = dtTemplage.Rows[i]["HeaderText"].ToString().Trim();

                sErrMsg = sRequiredField + " Is Required Field.";
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Restore control status, special for transportation claim
        /// </summary>
        public void SetControlStatus(ref DbConnect DbConn, string sClaimCode, string sSubCode, DataGridItem e)
        {
            // Disables the controls of every other sub-code first and then enables those of
            // sSubCode, so a column listed under both ends up enabled.
            DataTable dtColumn = new GroupFieldAdapter().GetGroupField(ref DbConn, sClaimCode);
            SetStatus(dtColumn, e, sSubCode, "<>", false);
            SetStatus(dtColumn, e, sSubCode, "=", true);
        }

        private void SetStatus(DataTable dtColumn, DataGridItem e, string sSubCode, string sOperator, bool bEnable)
        {
            DataView dv = dtColumn.DefaultView;
            // Each call replaces the default view's filter. With sSubCode 'A', the two calls
            // filter SUBCODE <> 'A' and then SUBCODE = 'A'.
            dv.RowFilter = " SUBCODE " + sOperator + " '" + sSubCode.Trim() + "'";
            if (dv.Count > 0)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    string sColName = dv[i].Row["COLUMN_NAME"].ToString().Trim();
                    // The String9 column is looked up as an HtmlControl and switched through
                    // Disabled. Every other column is treated as a WebControl and switched through
                    // Enabled, and columns with no control in the row are skipped.
                    if(sColName.EqualsIgnoreCase("String9"))
                    {
                        HtmlControl hct = (HtmlControl)e.FindControl(sColName);
                        if (hct != null)
                        {
                            hct.Disabled = !bEnable;
                        }
                    }
                    else 
                    {
                        WebControl wc = (WebControl)e.FindControl(sColName);
                        if (wc != null)
                        {
                            wc.Enabled = bEnable;
                        }
                    }
                }
            }
        }
    }
}
