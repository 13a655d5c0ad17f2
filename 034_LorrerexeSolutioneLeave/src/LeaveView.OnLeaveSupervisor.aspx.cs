/*
 * Picks the employee who should act for a supervisor, checking whether that supervisor is on leave
 * today, and also appends debug lines to a configured file. GetOnLeaveSupervisor first reads the
 * supervisor's SUBCODE from SETUP through DbConn. It then checks leave through CrossDbConn, opened
 * on the supervisor's company, for the supervisor and then for up to two alternates. Each
 * cross-database connection is closed before the next one opens. Every failure path shows a prompt
 * and closes both connections.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.OleDb;

using Lorrerex.Engine.Leave;
using System.IO;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        private string[,] EmpData = new string[0,2];
        private string[] EmpOnLeave = new string[0];
        private bool[] StatusOnLeave = new bool[0];

        private ParameterAdapter adpParameter = new ParameterAdapter();
        private QueryAdapter adpQuery = new QueryAdapter();
        /// <summary>
        /// Static, so every instance of this page shares one list; it is passed to each
        /// CheckOnLeaveToday call.
        /// </summary>
        private static LeaveAdapter.LeaveItemList objLeave = new LeaveAdapter.LeaveItemList();
        private LeaveClass objLeaveClass = new LeaveClass();
        private LeaveAdapter adpLeave = new LeaveAdapter();

        /// <summary>
        /// Returns false after a database error; the ref values may already have changed by then.
        /// Example: supervisor A is on leave and sStandIn B is not, so the result is sSupervisor=B,
        /// sOnLeaveSupervisor=A, bToStandIn=true.
        /// </summary>
        private bool GetOnLeaveSupervisor(string sStandIn, string sStandIn_2, ref string sSupervisor, ref string sOnLeaveSupervisor, ref bool bToAssign, ref bool bToStandIn)
        {
            string sSQL = string.Empty;
            string sSubstitue = string.Empty;
            bool bOnLeave = false;

            // Single quotes are doubled so the ID can sit inside the SQL literal.
            sSQL = "select SUBCODE from SETUP where EMPID = '" + (sSupervisor ?? "").Replace("'", "''") + "'";
            bool bOpen = DbConn.OpenTable(sSQL, "dtSetup");
            DataTable dtSetup = DbConn.dbDataSet.Tables["dtSetup"];

            if (!bOpen)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0041");
                CloseDB();
                return false;
            }

            // With no SETUP row, or a SUBCODE equal to the supervisor's own ID, no substitute is
            // applied later.
            if (dtSetup.Rows.Count > 0)
            {
                DataRow tmpRow = dtSetup.Rows[0];

                if (sSupervisor != tmpRow["SUBCODE"].ToString().Trim())
                    sSubstitue = tmpRow["SUBCODE"].ToString().Trim();
            }

            // Leave is checked in the supervisor's own company database, or in the login company
            // when GetCompany returns an empty string.
            string sSupervisorCompany = GetCompany(sSupervisor);

            if (sSupervisorCompany != "")
                OpenCrossDB(sSupervisorCompany);
            else
                OpenCrossDB(LoginSession.Company);

            if (!adpLeave.CheckOnLeaveToday(ref CrossDbConn, sSupervisor, objLeave, out bOnLeave))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0042");
                CloseCrossDB();
                CloseDB();
                return false;
            }
            CloseCrossDB();

            // An empty sStandIn leaves the on-leave supervisor in place, with bToStandIn false.
            if (bOnLeave)
            {
                if (sStandIn != "")
                {
                    sOnLeaveSupervisor = sSupervisor;
                    bToStandIn = true;
                    sSupervisor = sStandIn;

                    sSupervisorCompany = GetCompany(sSupervisor);

                    if (sSupervisorCompany != "")
                        OpenCrossDB(sSupervisorCompany);
                    else
                        OpenCrossDB(LoginSession.Company);

                    if (!adpLeave.CheckOnLeaveToday(ref CrossDbConn, sSupervisor, objLeave, out bOnLeave))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0043");
                        CloseCrossDB();
                        CloseDB();
                        return false;
                    }
                    CloseCrossDB();

                    // The first alternate is also away, so the second alternate is tried.
                    if (bOnLeave)
                    {
                        if (sStandIn_2 != "")
                        {
                            // sOnLeaveSupervisor still holds the original supervisor while the
                            // second alternate is checked.
                            sSupervisor = sStandIn_2;

                            sSupervisorCompany = GetCompany(sSupervisor);

                            if (sSupervisorCompany != "")
                                OpenCrossDB(sSupervisorCompany);
                            else
                                OpenCrossDB(LoginSession.Company);

                            if (!adpLeave.CheckOnLeaveToday(ref CrossDbConn, sSupervisor, objLeave, out bOnLeave))
                            {
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0043");
                                CloseCrossDB();
                                CloseDB();
                                return false;
                            }
                            CloseCrossDB();

                            // Both alternates are away, so the original supervisor is restored and
                            // the outputs are reset as if no alternate had been chosen.
                            if (bOnLeave)
                            {
                                bToStandIn = false;
                                sSupervisor = sOnLeaveSupervisor;
                                sOnLeaveSupervisor = "";
                            }
                        }
                        else
                        {
                            bToStandIn = false;
                            sSupervisor = sOnLeaveSupervisor;
                            sOnLeaveSupervisor = "";
                        }
                    }
                }
            }

            // The substitute comes from the original supervisor's SETUP row, but it replaces
            // whoever was chosen above. Example: if alternate B was picked and the SUBCODE is S,
            // the result is sSupervisor=S, sOnLeaveSupervisor=B, bToAssign=true, and bToStandIn
            // stays true.
            if (sSubstitue != "" && sSubstitue != sSupervisor)
            {
                sOnLeaveSupervisor = sSupervisor;
                bToAssign = true;
                sSupervisor = sSubstitue;
            }

            return true;
        }

        /// <summary>
        /// Writes nothing when DebugFilePath is empty; any exception from the write is caught and
        /// dropped.
        /// </summary>
        public void TrackLog(string sErrMsg, string sSQL)
        {
            string sDebugPath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToTrim();

            if (!string.IsNullOrEmpty(sDebugPath))
            {
                string sLogTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                try
                {
                    StreamWriter streamWriter = new StreamWriter(sDebugPath, true);
                    // Each call appends one line in the form date, time, message and SQL,
                    // separated by ">>".
                    streamWriter.WriteLine(System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString() + "  >> " + sErrMsg + " >> " + sSQL);
                    streamWriter.Close();
                }
                catch (Exception mailException)
                {
                    string sMsg = "Mail message cannot be sent!\\nError: " + mailException.Message;
                }
            }
        }
    }
}
