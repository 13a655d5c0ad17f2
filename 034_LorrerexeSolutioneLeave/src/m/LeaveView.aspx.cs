/*
 * On first load, marks the second footer tab active and binds ListView1 to the current employee's
 * leave transactions. The transactions come from LeavTrxAdapter, with EmpCode set from
 * LoginSession.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.m.Controls;
using Lorrerex.eSolution.eLeave.Adapter;
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave.m
{
    public partial class LeaveView : mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.IsPostBack)
            {
                InitControl();
                DataTable dtLeavTrx = GetLeavTrxTable();
                ListView1.DataSource = dtLeavTrx;
                ListView1.DataBind();
            }
        }

        private void InitControl()
        {
            Footer ucFooter = Master.FindControl("ucFooter") as Footer;
            if (ucFooter != null) ucFooter.MenuIndex = "1";
        }


        /// <summary>
        /// Opens the connection, lets the adapter fill a table named dtLeaveTrx in DbConn's
        /// dataset, closes the connection and returns that table by the same name. If Open fails it
        /// returns null, and ListView1 is then bound to no data.
        /// </summary>
        private DataTable GetLeavTrxTable()
        {
            var param = new LeavTrxAdapter.Parameter();
            param.Query.EmpCode = LoginSession.EmpNo;
            base.OpenDB();
            string tableName = "dtLeaveTrx";
            // DbConn is passed by ref, so Open may replace the connection object the page holds,
            // and the table is read from that object afterwards.
            bool isSuccess = Singleton<LeavTrxAdapter>.Instance.Open(ref this.DbConn, tableName, param);
            base.CloseDB();
            if (!isSuccess) return null;
            return DbConn.dbDataSet.Tables[tableName];
        }
    }
}
