/*
 * Admin screen that edits five display texts kept in the MEMO column of `E_SETUP0` under category
 * "System". Access needs employee number ADMIN or ADMINISTRATOR (any case) or `IsUserAdmin` "1";
 * anyone else sees the tables and Save hidden and an "Access Denied!" prompt. The first load reads
 * the rows into textboxes. Save runs `InsertParam` then an UPDATE for each text over one shared
 * connection and stops at the first failure.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Data;

namespace Lorrerex.eSolution
{
    public partial class UISetup : BasePage
    {
        private string sCategory = string.Empty;

        private void Page_Load(object sender, EventArgs e)
        {
            // This check runs on every request, postbacks included, before any data is touched.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsUserAdmin == "1")
            {

            }
            else
            {
                tblELeave.Visible = false;
                tblLayout.Visible = false;
                btnSave.Visible = false;
                MsgBox.MsgPrompt(this, "Access Denied!");
                return;
            }

            if (!IsPostBack)
            {
                OpenDB();
                // Column 0 (PARAM) picks the textbox and column 2 (MEMO) supplies the text. A
                // missing row leaves its textbox empty.
                string sql = "select PARAM,VALUE,MEMO from E_SETUP0 where category = 'System' and (Param = 'litTop1' or Param = 'litTop2' or Param = 'litMessage' or Param = 'litNews' or Param = 'lblGreetingMsg')";

                IDataReader dr = null;

                bool b = DbConn.FillReader(sql, false, ref dr);

                // On a failed read the connection is closed and no textbox is filled.
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                while (dr.Read())
                {
                    if (dr[0].ToString().Trim() == "litTop1")
                        txtTop1.Text = dr[2].ToString().Trim();
                    else if (dr[0].ToString().Trim() == "litTop2")
                        txtTop2.Text = dr[2].ToString().Trim();
                    else if (dr[0].ToString().Trim() == "litMessage")
                        txtMessage.Text = dr[2].ToString().Trim();
                    else if (dr[0].ToString().Trim() == "litNews")
                        txtNews.Text = dr[2].ToString().Trim();
                    else if (dr[0].ToString().Trim() == "lblGreetingMsg")
                        txtGreetingMsg.Text = dr[2].ToString().Trim();                    
                }
                dr.Close();
                CloseDB();
            }

        }

        /// <summary>
        /// Makes sure a row exists so the following UPDATE has something to change. A new row gets
        /// only PARAM and CATEGORY. On failure it shows the error, closes the connection and
        /// returns false, and the caller then only returns.
        /// </summary>
        private bool InsertParam(string sParam, string sCategory)
        {
            string sql;
            bool b;
            IDataReader dr = null;

            sql = "select PARAM from E_SETUP0 where PARAM = '" + sParam + "' and CATEGORY = '" + sCategory + "'";
            b = DbConn.FillReader(sql, false, ref dr);

            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            bool b1 = false;

            // No row found means the insert is needed. The reader is closed before the insert so
            // the connection can run the next command.
            if (!dr.Read())
                b1 = true;
            dr.Close();

            if (b1)
            {
                sql = "insert into E_SETUP0 (PARAM,CATEGORY) values ('" + sParam + "','" + sCategory + "')";
                b = DbConn.ExecuteNonQuery(sql, false);

                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
            }

            return true;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            string sql;
            bool b;

            // The five texts are saved in a fixed order. On a failure the texts already updated
            // stay saved, because this method does not undo them.
            try
            {
                //Header
                if (!InsertParam("litTop1", "System"))
                {
                    CloseDB();
                    return;
                }
                // Single quotes are doubled for the SQL literal, so "it's" is stored from 'it''s'.
                sql = "update E_SETUP0 set MEMO = '" + txtTop1.Text.Replace("'", "''") + "' where PARAM = 'litTop1' and CATEGORY = 'System'";
                b = DbConn.ExecuteNonQuery(sql, false);
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (!InsertParam("litTop2", "System"))
                {
                    CloseDB();
                    return;
                }
                sql = "update E_SETUP0 set MEMO = '" + txtTop2.Text.Replace("'", "''") + "' where PARAM = 'litTop2' and CATEGORY = 'System'";
                b = DbConn.ExecuteNonQuery(sql, false);
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (!InsertParam("litMessage", "System"))
                {
                    CloseDB();
                    return;
                }
                sql = "update E_SETUP0 set MEMO = '" + txtMessage.Text.Replace("'", "''") + "' where PARAM = 'litMessage' and CATEGORY = 'System'";
                b = DbConn.ExecuteNonQuery(sql, false);
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (!InsertParam("litNews", "System"))
                {
                    CloseDB();
                    return;
                }
                sql = "update E_SETUP0 set MEMO = '" + txtNews.Text.Replace("'", "''") + "' where PARAM = 'litNews' and CATEGORY = 'System'";
                b = DbConn.ExecuteNonQuery(sql, false);
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (!InsertParam("lblGreetingMsg", "System"))
                {
                    CloseDB();
                    return;
                }
                sql = "update E_SETUP0 set MEMO = '" + txtGreetingMsg.Text.Replace("'", "''") + "' where PARAM = 'lblGreetingMsg' and CATEGORY = 'System'";
                b = DbConn.ExecuteNonQuery(sql, false);
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

            }
            catch (Exception ex)
            {
                // An exception from any step is shown with its message and the remaining texts are
                // not saved.
                MsgBox.MsgPrompt(this, "Some setting cannot be saved.\nReason: " + ex.Message);
                CloseDB();
                return;
            }


            CloseDB();
            // The success prompt appears only after all five updates have succeeded.
            MsgBox.MsgPrompt(this, "The setting has been saved.");
        }
    }
}
