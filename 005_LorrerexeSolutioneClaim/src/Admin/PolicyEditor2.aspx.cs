/*
 * Code-behind for an admin page that edits a stored policy text in a textarea.
 * DataAdapter_Initialize fills _dataAdapter with EMODULE_POLICY data through AdapterHelper. The
 * first page load and the save click each call it after OpenDB, so the dataset is reloaded on each
 * of those requests. The first load shows the first row's POLICY value, or inserts a row when the
 * table is empty; Save writes the edited text back into that first row.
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
using Lorrerex.eSolution.eClaim.Data.Adapter;


namespace Lorrerex.eSolution.eClaim.Admin
{
    public class PolicyEditor2 : BasePage
    {
        #region Initialize Objects
        private IAdapter _dataAdapter;
        private DataView _dv;
        private AdapterHelper _adpHelper;
        #endregion

        #region Controls
        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlTextArea ftxtPolicy;
        protected TSButton btnSave;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
                InitializeControl();
        }

        /// <summary>
        /// Only row 0 is shown. When no row exists, one is inserted but nothing is displayed until
        /// a later load. Each "á" becomes "&amp;nbsp;" and the listed markup fragments are removed
        /// before display.
        /// </summary>
        private void InitializeControl()
        {
            this.OpenDB();
            DataAdapter_Initialize();

            if (_dataAdapter.DS.Tables[0].Rows.Count > 0)
            {
                String sPolicy = _dataAdapter.DS.Tables[0].Rows[0]["POLICY"].ToString().Replace("á", "&nbsp;");
                sPolicy = sPolicy.Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>", "");
                sPolicy = sPolicy.Replace("<p>á</p>", "");
                ftxtPolicy.Value = sPolicy;
            }
            else
            {
                PolicyAdapter dao = new PolicyAdapter();
                dao.Insert(ref this.DbConn);
            }

            this.CloseDB();
        }

        /// <summary>
        /// The same "á" to "&amp;nbsp;" replacement is applied to the textarea before it is stored.
        /// An update count of zero is reported as an error. This depends on DataAdapter_Initialize
        /// having filled the dataset on this request and on at least one row being present.
        /// </summary>
        private void Save()
        {
            _dv = _dataAdapter.DS.Tables[0].DefaultView;
            _dv[0].Row["POLICY"] = ftxtPolicy.Value.Replace("á", "&nbsp;");

            if (_dataAdapter.Update(_dataAdapter.DS) > 0)
                MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            else
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
        }

        #region Dataset Adapter Initialize
        /// <summary>
        /// GROUP_ID and CATEGORY are the filter columns given to the helper, which assigns
        /// _dataAdapter and _dv through their ref parameters.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            PolicyItem item = new PolicyItem();
            PolicyAdapter dao = new PolicyAdapter();
            String stSQL = dao.GetQueryString();

            String[] filterColumns = new String[] { "GROUP_ID", "CATEGORY" };

            _adpHelper = new AdapterHelper();
            _adpHelper.InitializeDataAdapter(ref this.DbConn, ref this._dataAdapter, ref this._dv,
                filterColumns, "EMODULE_POLICY", item, stSQL);
        }
        #endregion

        #region Events
        protected void btnSave_Click(object sender, EventArgs e)
        {
            this.OpenDB();

            DataAdapter_Initialize();
            Save();

            this.CloseDB();
        }
        #endregion
    }
}
