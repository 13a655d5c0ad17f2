/*
 * Edits the per-department leave policy in LVPOLICY with a single server-side save button. First
 * load hides btnSave for user admins whose UserAdmRight has 1 in its second character. It then
 * lists departments from CODE plus a default ALL entry and loads that entry's policy. Changing the
 * department reloads the text. btnSave_Click looks the code up, inserts a bare row when none
 * exists, then updates POLICY. Each handler opens the connection, and any failed command shows
 * DbConn.ErrMsg, closes it and stops.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeavePolicySetup2 : ELeaveBasePage
    {
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Access right control
                if (LoginSession.IsUserAdmin == "1")
                    if ((ELeaveSession.UserAdmRight != "") && (ELeaveSession.UserAdmRight.Length >= 2))
                        if (ELeaveSession.UserAdmRight.Substring(1, 1) == "1")
                        {
                            // A length of at least 2 is required before the second character is
                            // read; for example, UserAdmRight 01 hides the button and 10 leaves
                            // it.
                            btnSave.Visible = false;
                        }
                // End - Access right control

                OpenDB();
                // Must run before BindData, which reads ddlDept.SelectedValue and finds ALL on
                // first load.
                BindDDLDept();
                BindData();
                CloseDB();
            }
        }

        /// <summary>
        /// Clears the text area, then fills it from the first POLICY row for the selected code;
        /// when there is no row, the text area stays empty.
        /// </summary>
        private void BindData()
        {
            policy.Value = string.Empty;

            string sqlStr = "select POLICY from LVPOLICY where CODE = '" + ddlDept.SelectedValue.Trim().Replace("'", "''") + "'";
            System.Data.IDataReader reader = null;
            bool result = DbConn.FillReader(sqlStr, false, ref reader);
            if (result == false)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (reader.Read())
            {
                policy.Value = reader.GetValue(0).ToString().Trim();
            }
            reader.Close();
        }

        private void BindDDLDept()
        {
            ddlDept.Items.Clear();

            // Grouping by CODE and DESC lists each pair once, sorted by code.
            string sqlStr = "select CODE,[DESC] from CODE where CATEGORY = 'DEP' group by CODE,[DESC] order by CODE,[DESC]";
            System.Data.IDataReader reader = null;
            bool result = DbConn.FillReader(sqlStr, false, ref reader);
            if (result == false)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            while (reader.Read())
            {
                ListItem item = new ListItem();
                item.Value = reader[0].ToString().Trim();
                item.Text = reader[0].ToString().Trim() + " - " + reader[1].ToString().Trim();
                ddlDept.Items.Add(item);
            }
            reader.Close();

            // ALL goes after the departments and is selected, so the first view shows the policy
            // saved under the code ALL.
            ddlDept.Items.Add("ALL");
            ddlDept.SelectedValue = "ALL";
        }

        protected void ddlDept_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            BindData();

            CloseDB();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();

            // Works as an upsert: look the code up, insert a bare row if it is absent, then update
            // POLICY on that row.
            string sqlStr = "select CODE from LVPOLICY where CODE = '" + ddlDept.SelectedValue.Trim().Replace("'", "''") + "'";
            System.Data.IDataReader reader = null;
            bool result = DbConn.FillReader(sqlStr, false, ref reader);
            if (result == false)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            bool isNew = false;
            // No row read means the code has no stored policy yet.
            if (reader.Read() == false)
            {
                isNew = true;
            }
            reader.Close();

            if (isNew)
            {
                sqlStr = "insert into LVPOLICY (CODE) values ('" + ddlDept.SelectedValue.Trim().Replace("'", "''") + "')";
                result = DbConn.ExecuteNonQuery(sqlStr, false);
                if (result == false)
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            // Quotes in the policy text are doubled to fit the literal, and the code is trimmed
            // the same way as in the lookup.
            sqlStr = "update LVPOLICY set POLICY = '" + policy.Value.Replace("'", "''") + "' where CODE = '" + ddlDept.SelectedValue.Trim().Replace("'", "''") + "'";
            result = DbConn.ExecuteNonQuery(sqlStr, false);
            if (result == false)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            CloseDB();
        }
    }
}
