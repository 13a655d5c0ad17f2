/*
 * Loads one policy text from the EMODULE_POLICY table into a rich-text editor on the first page
 * request, and writes the edited text back when Save is clicked. If the table has no row yet, it
 * inserts a new policy record instead. Each path opens the connection, rebuilds the adapter
 * through DataAdapter_Initialize, works on row 0 of the adapter's first table, and then closes the
 * connection. ASP.NET creates a new page instance for each request, so these fields start empty on
 * every postback, which is why the save handler has to rebuild the adapter.
 */
using System;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public class PolicyEditor : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// Set only by DataAdapter_Initialize through a by-ref argument. Its DS is read and written
        /// only while the connection from OpenDB is open.
        /// </summary>
        private IAdapter _dataAdapter;
        private System.Data.DataView _dv;
        private AdapterHelper _adpHelper;

        protected HtmlForm Form1;
        protected ucPageNavigation ucPageNavigation1;
        protected TSButton btnSave;
        protected FreeTextBoxControls.FreeTextBox FreeTextBox1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitializeControl();
            }
        }

        private void InitializeControl()
        {
            OpenDB();

            DataAdapter_Initialize();

            // Only the first row is ever shown or saved, so this page handles a single policy
            // record.
            if (_dataAdapter.DS.Tables[0].Rows.Count > 0)
            {
                // "?" is replaced with "&nbsp;" here and again in Save, so the text stays
                // consistent both when it is loaded and when it is saved.
                string query = _dataAdapter.DS.Tables[0].Rows[0]["POLICY"].ToString().Replace("?", "&nbsp;");
                // Because of the replacement above, a tag written as "<?xml:namespace prefix = o
                // /?>" arrives here in this rewritten form, and this line strips it.
                query = query.Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>", "");
                query = query.Replace("<p>?</p>", "");
                FreeTextBox1.Text = query;
            }
            else
            {
                // With no row to edit, a new one is inserted. The editor stays empty on this
                // request.
                PolicyAdapter objData1 = new PolicyAdapter();
                objData1.Insert(ref DbConn);
            }

            CloseDB();
        }

        private void Save()
        {
            // Expects the row that InitializeControl showed to exist. Row 0 of the default view is
            // the record being edited.
            _dv = _dataAdapter.DS.Tables[0].DefaultView;

            _dv[0].Row["POLICY"] = FreeTextBox1.Text.Replace("?", "&nbsp;");

            // Update returns the number of rows it wrote, so 0 means nothing was saved.
            if (_dataAdapter.Update(_dataAdapter.DS) > 0)
            {
                MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
            }
        }

        private void DataAdapter_Initialize()
        {
            PolicyItem objItem = new PolicyItem();
            PolicyAdapter objDataEMod = new PolicyAdapter();
            string sQueryEMod = objDataEMod.GetQueryString();
            _adpHelper = new AdapterHelper();
            // The connection, adapter and view are passed by ref so the helper can assign them.
            // _dataAdapter is null until this call returns.
            _adpHelper.InitializeDataAdapter(ref DbConn,
                                                  ref _dataAdapter,
                                                  ref _dv,
                                                  new string[] { "GROUP_ID", "CATEGORY" },
                                                  "EMODULE_POLICY",
                                                  objItem,
                                                  sQueryEMod);
        }

        /// <summary>
        /// The order is required: open the connection, rebuild the adapter for this request, save,
        /// then close.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            DataAdapter_Initialize();
            Save();
            CloseDB();
        }
    }
}
