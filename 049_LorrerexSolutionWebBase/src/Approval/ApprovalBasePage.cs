/*
 * Reads the current value of one templated input from a grid row, and clears the sign-in token's
 * location when the page unloads. GetControlValue picks the control kind by parsing the item's
 * FieldType. It builds the control ID from a kind prefix ("txt", "ddl", "chk" or "lbl") plus
 * ColName, finds that control inside one cell of the row, and returns its value as trimmed text.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using System.Web.Configuration;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using FlexCel.Report;
using System.Data.SqlClient;
using System.Web.SessionState;
using Lorrerex.Solution.Web.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Data;
using Lorrerex.Solution.Web.Service;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Language;

namespace Lorrerex.Solution.Web.Base.Approval
{
    /// <summary>
    /// Extends BasePage with a reader for templated grid inputs and an unload handler that resets
    /// the token's location.
    /// </summary>
    public class ApprovalBasePage : BasePage
    {
        /// <summary>
        /// Returns an empty string when either the item or the row is null. index chooses the cell
        /// of gvRow that FindControl searches.
        /// </summary>
        public string GetControlValue(TemplateControlItem prop, GridViewRow gvRow, int index)
        {
            if (prop != null && gvRow != null)
            {
                Object objValue = DBNull.Value;
                String controlID;

                // Enum.Parse ignores case here but throws for a FieldType that names no
                // TemplateControlType member. A member without a case below leaves DBNull.Value,
                // which prints as an empty string.
                switch ((TemplateControlType)Enum.Parse(typeof(TemplateControlType), prop.FieldType, true))
                {
                    case TemplateControlType.TextBox:
                        // With ControlCount N, the value is spread over controls txtColName_1 to
                        // txtColName_N. Their trimmed, non-blank texts are joined with commas, so
                        // the texts "5", " " and "7" give "5,7".
                        if (prop.ControlCount > 0)
                        {
                            string sActualValue = "";

                            for (int j = 1; j <= prop.ControlCount; j++)
                            {
                                controlID = "txt" + prop.ColName + "_" + j.ToString();
                                if ((TextBox)gvRow.Cells[index].FindControl(controlID) != null)
                                    objValue = ((TextBox)gvRow.Cells[index].FindControl(controlID)).Text;

                                if (objValue.ToTrim() != "")
                                    sActualValue += ((sActualValue == "") ? objValue.ToTrim() : ("," + objValue.ToTrim()));
                            }

                            objValue = sActualValue;
                        }
                        else
                        {
                            controlID = "txt" + prop.ColName;
                            if ((TextBox)gvRow.Cells[index].FindControl(controlID) != null)
                                objValue = ((TextBox)gvRow.Cells[index].FindControl(controlID)).Text;
                        }

                        break;
                    case TemplateControlType.DropDownList:
                        controlID = "ddl" + prop.ColName;
                        if ((DropDownList)gvRow.Cells[index].FindControl(controlID) != null)
                            objValue = ((DropDownList)gvRow.Cells[index].FindControl(controlID)).SelectedValue.Trim();
                        break;
                    // A check box yields "True" or "False", because the bool is turned into text
                    // at the end.
                    case TemplateControlType.CheckBox:
                        controlID = "chk" + prop.ColName;
                        if ((CheckBox)gvRow.Cells[index].FindControl(controlID) != null)
                            objValue = ((CheckBox)gvRow.Cells[index].FindControl(controlID)).Checked;
                        break;
                    case TemplateControlType.Label:
                        controlID = "lbl" + prop.ColName;
                        if ((Label)gvRow.Cells[index].FindControl(controlID) != null)
                            objValue = ((Label)gvRow.Cells[index].FindControl(controlID)).Text;
                        break;
                }

                return objValue.ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs at the end of every request that has a sign-in token and blanks that token's
        /// Location. Nothing happens when there is no token.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            if (this.SignInToken != null)
            {
                this.SignInToken.Location = "";
            }
        }
    }
}
