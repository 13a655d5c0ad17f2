/*
 * Shows one stored news text in a rich text editor and saves edits back to it. On the first
 * request the page opens the connection, builds the adapter and either shows the cleaned NEWS
 * value of the first row or inserts a record when none exists. The save button repeats the
 * connection and adapter setup, writes the editor text into that first row and reports whether the
 * update changed anything. A new page instance serves each request, so every handler must call
 * DataAdapterInitialize between OpenDB and CloseDB.
 */
using System;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public partial class NewsEditor : BasePage
    {
        /// <summary>
        /// Filled by the helper through ref in DataAdapterInitialize, and only valid for the
        /// request that built it.
        /// </summary>
        IAdapter _dataAdapter;
        DataView _dv;
        AdapterHelper _adpHelper;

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

            DataAdapterInitialize();

            NewsAdapter adp = new NewsAdapter();
            if (_dataAdapter.DS.Tables[0].Rows.Count > 0)
            {
                // Stored text has "?" where non-breaking spaces were, so they are turned back into
                // &nbsp; before the Word namespace tag and empty paragraphs are stripped. The
                // later removals match text that already has this replacement applied.
                string tmp = _dataAdapter.DS.Tables[0].Rows[0]["NEWS"].ToString().Replace("?", "&nbsp;");
                tmp = tmp.Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>", "");
                tmp = tmp.Replace("<p>?</p>", "");

                FreeTextBox1.Text = tmp;
            }
            else
            {
                // When no row is loaded, the editor stays empty and a record is inserted instead.
                adp.Insert(ref DbConn);
            }

            CloseDB();
        }

        private void Save()
        {
            _dv = _dataAdapter.DS.Tables[0].DefaultView;
            // Only the first row of the view is written, and the editor text is stored as it is,
            // without undoing the load-time replacements.
            _dv[0].Row["NEWS"] = FreeTextBox1.Text;
            // Update returns the number of rows it changed, so zero is reported as an error.
            if (_dataAdapter.Update(_dataAdapter.DS) > 0)
            {
                MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
            }
        }

        private void DataAdapterInitialize()
        {
            NewsItem record = new NewsItem();
            NewsAdapter adp = new NewsAdapter();
            string sqlOverRideExpression = adp.GetQueryString();
            _adpHelper = new AdapterHelper();
            _adpHelper.InitializeDataAdapter(ref DbConn, ref _dataAdapter, ref _dv, new string[] { "GROUP_ID", "CATEGORY" }, "EMODULE_NEWS", record, sqlOverRideExpression);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            // The adapter is built again here because the fields set on the first load do not
            // survive to the postback.
            DataAdapterInitialize();
            Save();
            CloseDB();
        }
    }
}
