/*
 * Code-behind for an admin page that edits a stored news text in a textarea. DataAdapterInitialize
 * fills _dataAdapter with EMODULE_NEWS data through AdapterHelper. The first page load and the
 * save click each call it after OpenDB, so the dataset is rebuilt on those requests rather than
 * kept between them. The first load shows the first row's NEWS value, or inserts a row if the
 * table is empty; Save writes the textarea back into that first row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.eClaim.Admin
{
    public class NewsEditor : BasePage
    {
        #region Initialize Objects
        private IAdapter _dataAdapter;
        private DataView _dv;
        private AdapterHelper _adpHelper;
        #endregion

        #region Controls
        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlTextArea ftxtNews;
        protected TSButton btnSave;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
                InitializeControl();
        }

        /// <summary>
        /// Only row 0 is read. When the table is empty, a row is inserted but the textarea stays
        /// empty for this request. Before display, each "á" becomes "&amp;nbsp;" and the listed
        /// markup fragments are removed.
        /// </summary>
        private void InitializeControl()
        {
            this.OpenDB();

            DataAdapterInitialize();
            NewsAdapter dao = new NewsAdapter();

            if (_dataAdapter.DS.Tables[0].Rows.Count > 0)
            {
                String sNews = _dataAdapter.DS.Tables[0].Rows[0]["NEWS"].ToString().Replace("á", "&nbsp;");
                sNews = sNews.Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>", "");
                sNews = sNews.Replace("<p>á</p>", "");
                ftxtNews.Value = sNews;
            }
            else
            {
                dao.Insert(ref this.DbConn);
            }

            this.CloseDB();
        }

        /// <summary>
        /// Writes the textarea into the first row of the default view and sends the dataset back
        /// through the adapter. A result of zero changed rows is reported as an error. This needs
        /// DataAdapterInitialize to have run on the same request, as btnSave_Click does, and at
        /// least one row to be present.
        /// </summary>
        private void Save()
        {
            _dv = _dataAdapter.DS.Tables[0].DefaultView;
            _dv[0].Row["NEWS"] = ftxtNews.Value;

            if (_dataAdapter.Update(_dataAdapter.DS) > 0)
                MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            else
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
        }

        #region Dataset Adapter Initialize
        /// <summary>
        /// GROUP_ID and CATEGORY are passed as filter columns, together with the table name, an
        /// empty item and the adapter's query. The helper assigns _dataAdapter and _dv through the
        /// ref parameters.
        /// </summary>
        private void DataAdapterInitialize()
        {
            NewsItem item = new NewsItem();
            NewsAdapter dao = new NewsAdapter();
            String sqlQuery = dao.GetQueryString();


            String[] filterColumns = new String[] { "GROUP_ID", "CATEGORY" };

            _adpHelper = new AdapterHelper();
            _adpHelper.InitializeDataAdapter(ref this.DbConn, ref this._dataAdapter, ref this._dv,
                filterColumns, "EMODULE_NEWS", item, sqlQuery);
        }
        #endregion

        #region Events
        protected void btnSave_Click(object sender, EventArgs e)
        {
            this.OpenDB();

            DataAdapterInitialize();
            Save();

            this.CloseDB();
        }
        #endregion
    }
}
