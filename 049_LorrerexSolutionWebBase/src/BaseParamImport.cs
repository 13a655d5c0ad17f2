/*
 * Shows the parameter items from an XML file in a grid and imports the checked rows as parameters
 * of the "System" module. On the first load, BindData reads the file's "ParamItem" table into
 * gvParams. While each row binds, its checkbox is disabled when its code already exists among the
 * saved System parameters. Those saved parameters are read once by GetParams and cached in
 * ViewState under _paramViewstateKey. btnImport_Click inserts the checked rows, clears that cache
 * and rebinds, so newly imported codes come back disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseParamImport : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected Button btnImport;
        protected Label lblMsg;
        protected BaseCustomGridView gvParams;
        private string _paramViewstateKey = "dtParam";

        /// <summary>
        /// Cell indexes of the grid's columns. They must follow the column order in the page
        /// markup, because both the import and the row binding read cells by these positions.
        /// </summary>
        private const int ColId = 0;
        private const int ColName = 1;
        private const int ColValue1 = 2;
        private const int ColValue2 = 3;
        private const int ColValue3 = 4;
        private const int ColCategory = 5;
        private const int ColSortNo = 6;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }
        /// <summary>
        /// Any exception, including a missing file thrown by GetXmlParams, is caught here and shown
        /// in lblMsg rather than breaking the page.
        /// </summary>
        private void BindData()
        {
            try
            {
                DataSet ds = GetXmlParams("Leave", MapPath("Param"));
                if (ds == null || !ds.Tables.Contains("ParamItem"))
                {
                    lblMsg.Text = "Invalid param file.";
                    return;
                }

                gvParams.DataSource = ds.Tables["ParamItem"];
                gvParams.DataBind();
            }
            catch (Exception ex)
            {
                lblMsg.Text = "Error." + ex.Message;
            }
        }

        /// <summary>
        /// Builds the file name from the module, e.g. module "Leave" under path "X" gives
        /// "X/param_Leave.xml". Throws when the file does not exist, so callers get either a
        /// DataSet from XmlMenu or an exception.
        /// </summary>
        protected DataSet GetXmlParams(string module, string path)
        {
            Func<string, string, string> getFileName = (m, p) => Path.Combine(p, string.Format("param_{0}.xml", m));

            var fileName = getFileName(module, path);
            if (!File.Exists(fileName)) throw new Exception("The param xml path is not found.");

            var xFile = new XmlMenu(fileName);
            return xFile.LoadXml();
        }

        /// <summary>
        /// Returns the saved System parameters ordered by code. The first call in a request cycle
        /// queries ParamHandler and keeps the table in ViewState, so later row bindings and
        /// postbacks reuse it until btnImport_Click clears it.
        /// </summary>
        protected DataTable GetParams()
        {
            if (ViewState[_paramViewstateKey] != null)
            {
                return ViewState[_paramViewstateKey] as DataTable;
            }
            else
            {
                var paramParam = new ParamParam
                {
                    Query = { Module = "System" },
                    OrderBy = ParamParam.OrderBys.Code
                };
                var dt = new ParamHandler(Credential).Get(paramParam);
                ViewState[_paramViewstateKey] = dt;

                return dt;
            }
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
            var msg = string.Empty;
            if (gvParams.Rows.Count > 0)
            {
                var entities = new List<ParamEntity>();
                // Only rows whose checkbox was found and left unchecked are skipped; a row with no
                // "chkId" control is imported.
                foreach (GridViewRow dr in gvParams.Rows)
                {
                    var chk = dr.Cells[ColId].FindControl("chkId") as CheckBox;
                    if (chk != null && !chk.Checked) continue;

                    // Cell text is HTML-decoded and trimmed before use. SortNo is converted with
                    // ToInt from the same decoded text.
                    entities.Add(new ParamEntity
                    {
                        Module = "System",
                        Code = HttpUtility.HtmlDecode(dr.Cells[ColName].Text).Trim(),
                        Value1 = HttpUtility.HtmlDecode(dr.Cells[ColValue1].Text).Trim(),
                        Value2 = HttpUtility.HtmlDecode(dr.Cells[ColValue2].Text).Trim(),
                        Value3 = HttpUtility.HtmlDecode(dr.Cells[ColValue3].Text).Trim(),
                        Category = HttpUtility.HtmlDecode(dr.Cells[ColCategory].Text).Trim(),
                        SortNo = HttpUtility.HtmlDecode(dr.Cells[ColSortNo].Text).Trim().ToInt()
                    });
                }

                // When nothing is selected, no insert happens and msg stays empty.
                if (entities.Any())
                {
                    var handler = new ParamHandler(Credential);
                    var result = handler.Insert(entities);
                    // A negative result from Insert counts as failure, and the handler's ErrMsg is
                    // appended to the message.
                    msg = result < 0 ? string.Format("Import Failed.{0}", handler.ErrMsg) : "Import Successfully";
                }
            }

            // Clears the cached parameter table so the rebind queries it again and disables the
            // codes just imported.
            ViewState[_paramViewstateKey] = null;
            BindData();
            MsgBox.Prompt(Page, msg);
        }

        protected void gvParams_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvParams_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dt = GetParams();
                if (dt != null && dt.Rows.Count > 0)
                {
                    var chk = e.Row.Cells[ColId].FindControl("chkId") as CheckBox;
                    var chkName = e.Row.Cells[ColName].Text.Trim();
                    // The checkbox stays enabled only when no saved CODE matches this row's name
                    // cell, so a code that already exists cannot be selected for import again.
                    if (chk != null) chk.Enabled = dt.AsEnumerable().Any(m => m.Field<string>("CODE").Trim().EqualsIngoreCase(chkName)) ? false : true;
                }
            }
        }
    }
}
