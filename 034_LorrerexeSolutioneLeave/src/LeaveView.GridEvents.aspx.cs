/*
 * Handles the grid events of the leave view page. Clicking a cell button on UltraWebGrid1 does one
 * of four things: it builds a leave entitlement summary with a list of approved leave in the same
 * date range, opens an attachment in a new browser window, or hands a row's details to a popup
 * through a stored session record (one branch for details, one for the form). Each branch opens
 * the page's shared DbConn with OpenDB and closes it with CloseDB around its database work.
 * Results reach the browser through bound controls or through inline script written with
 * Response.Write. Paging rebinds the grid, and two row-binding handlers reformat date cells.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.UltraWebGrid;

using Lorrerex.eSolution.Class;
using Lorrerex.Misc.Utils;
using DateUtil = Lorrerex.DataUtil.DateUtil;
using PathUtil = Lorrerex.DataUtil.PathUtil;


#endregion

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Builds a relative link to Download2.aspx whose whole query string is the output of
        /// EncryptUtil.AesEncrypt. The encrypted text carries the company, module, password and
        /// file name as the c, m, p and file pairs. Only the zip branch of VIEWATT calls it, and
        /// that branch puts the solution root path in front of the result.
        /// </summary>
        private string GenerateDownloadUrl(string fileName)
        {
            string strCompany = LoginSession.Company;
            string strModule = "eLeave";
            string strPassword = FileAttachUtil.Password;

            // Quotes, ampersands and both kinds of slash are removed, so the name cannot split the
            // key-value pairs or carry a path separator. For example, "a&b/c.zip" becomes
            // "abc.zip".
            fileName = fileName.Replace("'", "");
            fileName = fileName.Replace("&", "");
            fileName = fileName.Replace("/", "");
            fileName = fileName.Replace("\\", "");

            // The company's ampersand is turned into %26 rather than removed, so it keeps its
            // meaning without being read as a pair separator. The file name comes last, after the
            // fixed pairs.
            string encrypted = EncryptUtil.AesEncrypt("c=" + strCompany.Replace("&", "%26") + "&m=" + strModule + "&p=" + strPassword + "&file=" + fileName);

            return "Download2.aspx?" + encrypted;
        }

        #region Event UltraWebGrid1

        /// <summary>
        /// UltraWebGrid CellButtonClick Event Handler
        /// </summary>
        private void UltraWebGrid1_ClickCellButton(object sender, CellEventArgs e)
        {
            // Leave check runs as a chain: employee lookup, leave code lookup, financial period,
            // the employee's leave transactions, taken and brought-forward totals, the entitlement
            // row, the summary text, and finally a query of colleagues on approved leave. Any step
            // that returns false copies that object's ErrMsg to the page and returns, after the
            // check controls above have already been made visible.
            if (e.Cell.Key == "CHECKLV") // view leave info
            {
                lblCheckLeave2.Visible = true;
                DataGrid2.Visible = true;
                trCheckLeave.Visible = true;

                // These display-form dates are used twice: in the result label and, through
                // GetAdsDate, as the SQL date bounds.
                string strStartDate = DateUtil.GetDateStr(e.Cell.Row.Cells.FromKey("START_DATE").Text);
                string strEndDate = DateUtil.GetDateStr(e.Cell.Row.Cells.FromKey("END_DATE").Text);

                Lorrerex.Engine.Leave.Leave_Handler engLeave = new Lorrerex.Engine.Leave.Leave_Handler();
                Lorrerex.Engine.Leave.Adapter.LvCodeAdapter adpLeaveCode = new Lorrerex.Engine.Leave.Adapter.LvCodeAdapter();
                Lorrerex.Engine.Leave.Adapter.EmployeeAdapter adpEmp = new Lorrerex.Engine.Leave.Adapter.EmployeeAdapter();
                Lorrerex.Engine.Leave.Adapter.EmpEntAdapter adpEmpEnt = new Lorrerex.Engine.Leave.Adapter.EmpEntAdapter();

                Lorrerex.Engine.Leave.Class.TokenItem token = new Lorrerex.Engine.Leave.Class.TokenItem();

                // The token filled here is passed to every adapter and engine call that follows,
                // so it must be loaded first.
                adpLeave.GetTokenItem(ref token);

                Lorrerex.Engine.Leave.Class.MiscItem miscItem = new Lorrerex.Engine.Leave.Class.MiscItem();
                Lorrerex.Engine.Leave.Class.LvCodeItem lvCodeItem = new Lorrerex.Engine.Leave.Class.LvCodeItem();
                Lorrerex.Engine.Leave.Class.EmployeeItem empItem = new Lorrerex.Engine.Leave.Class.EmployeeItem();
                List<Lorrerex.Engine.Leave.Class.EmpLvtxItem> listItemEmpLvtx = new List<Lorrerex.Engine.Leave.Class.EmpLvtxItem>();

                miscItem.EmpNo = e.Cell.Row.Cells.FromKey("EMPCODE").Text.ToTrim();

                if (!adpEmp.GetEmployeeData(miscItem, token, ref empItem))
                {
                    this.ErrMsg = adpEmp.ErrMsg;
                    return;
                }

                // A fresh MiscItem is used for each call, so fields set for one lookup do not
                // carry into the next.
                miscItem = new Lorrerex.Engine.Leave.Class.MiscItem();
                miscItem.LeaveCode = e.Cell.Row.Cells.FromKey("LEAVE_CODE").Text.ToTrim();

                DataTable dtLeaveCode = new DataTable();
                if (!adpLeaveCode.GetEntpQuery(miscItem, token, empItem, ref dtLeaveCode))
                {
                    this.ErrMsg = adpLeaveCode.ErrMsg;
                    return;
                }

                // When the leave code query returns no rows, lvCodeItem stays the empty instance
                // created above, and its Code is still passed to the later calls.
                if (dtLeaveCode.Rows.Count > 0)
                    lvCodeItem = Lorrerex.Engine.Leave.Data.TableConverter.ToClass<Lorrerex.Engine.Leave.Class.LvCodeItem>(dtLeaveCode);

                dtLeaveCode.Clear();
                dtLeaveCode.Dispose();

                // These are the session defaults. The start and end strings are the first and last
                // days of LoginSession.Year in yyyy-MM-dd form, and the engine calls below may
                // rewrite all four.
                string strFinPeriod = LoginSession.Year;
                string strFinMonth = LoginSession.Month;
                string strFinStart = LoginSession.Year + "-01-01";
                string strFinEnd = LoginSession.Year + "-12-31";

                // The first day of the session month is the fallback date when the row's start
                // date does not parse. Convert.ToInt16 throws if the session year or month is not
                // numeric.
                DateTime currDate = new DateTime(Convert.ToInt16(strFinPeriod), Convert.ToInt16(strFinMonth), 1);

                if (DataUtil.Misc.IsDateTime(strStartDate))
                    currDate = Convert.ToDateTime(strStartDate);

                miscItem = new Lorrerex.Engine.Leave.Class.MiscItem();
                miscItem.Date = currDate.ToShortDateString();

                // GetYearMonth can change the period, month, start and end through ref for this
                // date, leave code and employee. GetEntMonth can then change the month again.
                // GetListItemEmpLvtx reads the resulting period, so this order must hold.
                if (!engLeave.GetYearMonth(ref strFinPeriod, ref strFinMonth, ref strFinStart, ref strFinEnd, miscItem, token, lvCodeItem, empItem))
                {
                    this.ErrMsg = engLeave.ErrMsg;
                    return;
                }

                if (!engLeave.GetEntMonth(ref strFinMonth, miscItem, token, lvCodeItem, empItem))
                {
                    this.ErrMsg = engLeave.ErrMsg;
                    return;
                }

                if (!engLeave.GetListItemEmpLvtx(ref listItemEmpLvtx, empItem.EmpNo, lvCodeItem.Code, strFinPeriod))
                {
                    this.ErrMsg = engLeave.ErrMsg;
                    return;
                }

                // balance and available stay at -999.999 when no entitlement row is found, and
                // they are passed on to GetLblEntInfo with that value.
                double balBF = 0.00;
                double take = 0.00;
                double balance = -999.999;
                double available = -999.999;

                miscItem = new Lorrerex.Engine.Leave.Class.MiscItem();
                miscItem.Date = currDate.ToShortDateString();
                miscItem.Year = strFinPeriod;
                miscItem.Month = strFinMonth;

                // GetTakenBalance fills balBF and take through ref from the transaction list, for
                // the year and month placed in miscItem.
                if (!engLeave.GetTakenBalance(listItemEmpLvtx, miscItem, token, lvCodeItem, empItem, ref balBF, ref take))
                {
                    this.ErrMsg = engLeave.ErrMsg;
                    return;
                }

                // Query4 selects the entitlement by employee, leave code and financial period.
                // Only the first returned row is read.
                Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter param = new Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter();
                param.Field = Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Field.Query4;
                param.Query.EmpNo = empItem.EmpNo;
                param.Query.LeaveCode = lvCodeItem.Code;
                param.Query.FinPeriod = strFinPeriod;

                DataTable dtEmpEnt = new DataTable();

                if (!adpEmpEnt.Open(ref dtEmpEnt, param))
                {
                    this.ErrMsg = adpEmpEnt.ErrMsg;
                    return;
                }

                if (dtEmpEnt.Rows.Count > 0)
                {
                    if (dtEmpEnt.Rows[0]["AVAIL"] != null)
                        available = dtEmpEnt.Rows[0]["AVAIL"].ToDouble();

                    if (dtEmpEnt.Rows[0]["CURRENT"] != null)
                        balance = dtEmpEnt.Rows[0]["CURRENT"].ToDouble();
                }

                param = null;
                dtEmpEnt.Clear();
                dtEmpEnt.Dispose();

                string info = "";

                // GetLblEntInfo turns the figures into display text, which is added to
                // pnlLeaveInfoChkLv2 as a new Label each time this button is clicked.
                if (!engLeave.GetLblEntInfo(listItemEmpLvtx, token,
                                        available, balance, balBF, take, strFinMonth,
                                        ref info))
                {
                    this.ErrMsg = engLeave.ErrMsg;
                    return;
                }

                Label lbl = new Label();
                lbl.Text = info;
                pnlLeaveInfoChkLv2.Controls.Add(lbl);

                listItemEmpLvtx = null;

                lblCheckLeave2.Text = "Result of leave checking on date between " + strStartDate + " - " + strEndDate;
                // The base query lists leave transactions with the employee name and the
                // application's sent and approved dates. The WHERE clause appended below depends
                // on ChkLvBySup.
                string strSQL = "select [DATE] as Date,EMP_NAME as Name,LEAV_TRX.LEAVE_CODE as Leave, LEAV_TRX.DAY as Day, AM_PM as AmPm, EMPLEAVE.SEND_DATE AS [Applied On], EMPLEAVE.APPROVED_DATE AS [Approved On] from LEAV_TRX LEFT join EMPLOYEE on LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO LEFT JOIN EMPLEAVE ON EMPLEAVE.ID = LEAV_TRX.ID WHERE ";

                // The login employee number has its single quotes doubled because it is placed
                // inside SQL string literals. A null value becomes an empty string.
                string strEmpNoSql = (LoginSession.EmpNo ?? "").Replace("'", "''");

                // In supervisor mode, only applications where the current user fills any of the
                // five supervisor slots are listed, or applications where any code in the
                // comma-separated EmpSupGrp fills a slot. For example, EmpSupGrp "A,B" becomes the
                // list 'A','B' inside each IN clause.
                if (ELeaveSession.ChkLvBySup == "1")
                {
                    strSQL += " [DATE] >= '" + DateUtil.GetAdsDate(strStartDate) + "' and [DATE] <= '" + DateUtil.GetAdsDate(strEndDate) + "' and ";
                    strSQL += " ((EMPLEAVE.SUPERVISOR_CODE = '" + strEmpNoSql + "' or EMPLEAVE.SUPERVISOR_CODE2 = '" + strEmpNoSql + "' or EMPLEAVE.SUPERVISOR_CODE3 = '" + strEmpNoSql + "' or EMPLEAVE.SUPERVISOR_CODE4 = '" + strEmpNoSql + "' or EMPLEAVE.SUPERVISOR_CODE5 = '" + strEmpNoSql + "') ";

                    if (LoginSession.EmpSupGrp != "")
                    {
                        string strSupGrp = LoginSession.EmpSupGrp.Replace("'", "''").Replace(",", "','");
                        strSQL += " or (EMPLEAVE.SUPERVISOR_CODE IN ( '" + strSupGrp + "' ) or EMPLEAVE.SUPERVISOR_CODE2 IN ( '" + strSupGrp + "' ) or EMPLEAVE.SUPERVISOR_CODE3 IN ( '" + strSupGrp + "' ) or EMPLEAVE.SUPERVISOR_CODE4 IN ( '" + strSupGrp + "' ) or EMPLEAVE.SUPERVISOR_CODE5 IN ( '" + strSupGrp + "' )) ";
                    }

                    // This parenthesis closes the outer group opened at the start of the
                    // supervisor clause. The date and APPROVED conditions therefore combine with
                    // AND against the whole OR group.
                    strSQL += ") and APPROVED = 'Y' order by [DATE],EMP_NAME";
                }
                else
                {
                    // In department mode, approved leave is listed for everyone in the clicked
                    // employee's department (taken from empItem), limited to rows with positive
                    // DAY or HOUR. The supervisor mode adds no such DAY/HOUR condition.
                    strSQL += " [DATE] >= '" + DateUtil.GetAdsDate(strStartDate) + "' and [DATE] <= '" + DateUtil.GetAdsDate(strEndDate) + "' and EMPLOYEE.DEPARTMENT_CODE = '" + (empItem.DepartmentCode ?? "").Replace("'", "''") + "' and APPROVED = 'Y' and (LEAV_TRX.DAY > 0 or LEAV_TRX.HOUR > 0) order by [DATE],EMP_NAME";
                }

                OpenDB();

                DataTable dtLv = new DataTable();
                DbConn.FillTable(strSQL, false, ref dtLv);
                DataGrid2.DataSource = dtLv;
                DataGrid2.DataBind();

                // An empty result adds a note to the label instead of leaving the grid blank
                // without explanation.
                if (DataGrid2.Items.Count == 0)
                    lblCheckLeave2.Text = lblCheckLeave2.Text + ": There is no staff on leave.";

                CloseDB();

                token = null;
                empItem = null;
                lvCodeItem = null;
                miscItem = null;
            }
            else if (e.Cell.Key == "VIEWATT") // View Attachment
            {
                // Attachment view reads ATTACHMENT1 for the row's ID, works out which host domain
                // to link from, and writes a window.open script for the file.
                string strAttachment = "";
                string strDomain = "";
                string strDomain2 = "";

                OpenDB();

                long lngId;
                // TryParse leaves lngId at 0 when the cell is not numeric, so such a row queries
                // ID = 0. Only the parsed number reaches the SQL text.
                long.TryParse(e.Cell.Row.Cells.FromKey("ID").Text, out lngId);

                string strSql = "select ATTACHMENT1 from EMPLEAVE where ID = " + lngId;

                bool result = DbConn.OpenTable(strSql, "dtEmpLeave");

                DataTable dt = DbConn.dbDataSet.Tables["dtEmpLeave"];

                // The table reference is taken before the result is checked. On failure the user
                // sees DbConn.ErrMsg, the connection is closed, and the handler returns.
                if (result != true)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    strAttachment = dr["ATTACHMENT1"].ToString().Trim();
                    // Apostrophes in the stored name are replaced with %27 in the link text,
                    // before the whole URL is passed through JavaScriptStringEncode.
                    strAttachment = strAttachment.Replace("'", "%27");

                }

                string strDomainPath;

                // Domains come from the session when the SettingCompany app setting is present.
                // Otherwise they come from the session when both SMTPServer and Domain are set.
                // Otherwise they come from the first row of E_SETUP2, and if that table has no
                // rows both domains stay empty.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                {
                    strDomain = LoginSession.Domain;
                    strDomain2 = LoginSession.Domain2;
                }
                else
                {
                    if (!string.IsNullOrEmpty(LoginSession.SMTPServer) && !string.IsNullOrEmpty(LoginSession.Domain))
                    {
                        strDomain = LoginSession.Domain;
                        strDomain2 = LoginSession.Domain2;
                    }
                    else
                    {
                        strSql = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";

                        result = DbConn.OpenTable(strSql, "dtESetup2");

                        DataTable dt2 = DbConn.dbDataSet.Tables["dtESetup2"];

                        if (result != true)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        if (dt2.Rows.Count > 0)
                        {
                            DataRow dr2 = dt2.Rows[0];

                            strDomain = dr2["DOMAIN"].ToString().Trim();
                            strDomain2 = dr2["DOMAIN2"].ToString().Trim();
                        }
                    }
                }

                // For a domain D and solution name S, strDomainPath becomes "D/S/" and strDomain
                // becomes "D/S/eLeave/Upload/".
                strDomainPath = strDomain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/";
                strDomain = strDomain + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eLeave/Upload/";

                if (strDomain2 != "")
                {
                    // Domain2 is used only when it is set, the request host is not found in
                    // Domain, and the host is found in Domain2, as tested by Str.Contains with '/'
                    // as the separator.
                    if (!Lorrerex.DataUtil.Str.Contains(strDomain, HttpContext.Current.Request.Url.Host, '/') && Lorrerex.DataUtil.Str.Contains(strDomain2, HttpContext.Current.Request.Url.Host, '/'))
                    {
                        strDomain = strDomain2 + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eLeave/Upload/";
                        strDomainPath = strDomain2 + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/";
                    }
                }

                CloseDB();

                // Zip attachments go through the encrypted Download2.aspx link under the solution
                // root. Other files are linked directly under the Upload folder. In both branches
                // an empty name shows a prompt instead of a link.
                if (strAttachment.ToUpper().Contains(".ZIP"))
                {
                    if (strAttachment == "")
                        MsgBox.MsgPrompt(this, "There is no attachment in this record!");
                    else
                        Response.Write("<script>window.open('" + HttpUtility.JavaScriptStringEncode(strDomainPath + GenerateDownloadUrl(strAttachment)) + "','newwindow','height=600, width=835, top=0, left=0, toolbar=no, menubar=no, scrollbars=yes, location=no, resizable=yes, status=no');</script>");
                }
                else
                {
                    if (strAttachment == "")
                        MsgBox.MsgPrompt(this, "There is no attachment in this record!");
                    else
                        Response.Write("<script>window.open('" + HttpUtility.JavaScriptStringEncode(strDomain + strAttachment) + "','newwindow','height=600, width=835, top=0, left=0, toolbar=no, menubar=no, scrollbars=yes, location=no, resizable=yes, status=no');</script>");
                }

            }
            else if (e.Cell.Key == "VIEWDET")
            {
                // Detail view gathers the clicked row's fields into one '&'-joined string and
                // stores it with StoreSessionId, keyed by the user, the session ID and "eLeave".
                // It then opens LeaveView.aspx as a modal dialog with only the company and sid in
                // its URL.
                OpenDB();

                string strId = string.Empty;
                string strEmpNo = string.Empty;
                string strLeaveCode = string.Empty;
                string strStartDate = string.Empty;
                string strEndDate = string.Empty;
                string strApproved = string.Empty;
                string strCancelFlag = string.Empty;
                string strReason = string.Empty;
                string strHrRecommend = string.Empty;                
                string strApproveStatus = string.Empty;

                // Rows 0 to 4 of strArr are supervisor levels 1 to 5. Column 0 holds the
                // SUPERVISOR_CODE fields, column 1 STIN, column 2 the _2 fields and column 3 the
                // _3 fields. Unfilled slots stay null and join as empty text.
                string[,] strArr = new string[5, 4];

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("AUTOINC").Text))
                    strId = e.Cell.Row.Cells.FromKey("AUTOINC").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("EMPCODE").Text))
                    strEmpNo = e.Cell.Row.Cells.FromKey("EMPCODE").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("LEAVE_CODE").Text))
                    strLeaveCode = e.Cell.Row.Cells.FromKey("LEAVE_CODE").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("START_DATE").Text))
                    strStartDate = e.Cell.Row.Cells.FromKey("START_DATE").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("END_DATE").Text))
                    strEndDate = e.Cell.Row.Cells.FromKey("END_DATE").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("_APRROVED").Text))
                    strApproved = e.Cell.Row.Cells.FromKey("_APRROVED").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("CANCEL_FLAG").Text))
                    strCancelFlag = e.Cell.Row.Cells.FromKey("CANCEL_FLAG").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE").Text))
                    strArr[0, 0] = e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE2").Text))
                    strArr[1, 0] = e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE3").Text))
                    strArr[2, 0] = e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE4").Text))
                    strArr[3, 0] = e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE5").Text))
                    strArr[4, 0] = e.Cell.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim();

                // The reason comes from the txtReason textbox on the page, not from the grid row.
                strReason = txtReason.Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN").Text))
                    strArr[0, 1] = e.Cell.Row.Cells.FromKey("STIN").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN2").Text))
                    strArr[1, 1] = e.Cell.Row.Cells.FromKey("STIN2").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN3").Text))
                    strArr[2, 1] = e.Cell.Row.Cells.FromKey("STIN3").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN4").Text))
                    strArr[3, 1] = e.Cell.Row.Cells.FromKey("STIN4").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN5").Text))
                    strArr[4, 1] = e.Cell.Row.Cells.FromKey("STIN5").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN_2").Text))
                    strArr[0, 2] = e.Cell.Row.Cells.FromKey("STIN_2").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN2_2").Text))
                    strArr[1, 2] = e.Cell.Row.Cells.FromKey("STIN2_2").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN3_2").Text))
                    strArr[2, 2] = e.Cell.Row.Cells.FromKey("STIN3_2").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN4_2").Text))
                    strArr[3, 2] = e.Cell.Row.Cells.FromKey("STIN4_2").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN5_2").Text))
                    strArr[4, 2] = e.Cell.Row.Cells.FromKey("STIN5_2").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN_3").Text))
                    strArr[0, 3] = e.Cell.Row.Cells.FromKey("STIN_3").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN2_3").Text))
                    strArr[1, 3] = e.Cell.Row.Cells.FromKey("STIN2_3").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN3_3").Text))
                    strArr[2, 3] = e.Cell.Row.Cells.FromKey("STIN3_3").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN4_3").Text))
                    strArr[3, 3] = e.Cell.Row.Cells.FromKey("STIN4_3").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("STIN5_3").Text))
                    strArr[4, 3] = e.Cell.Row.Cells.FromKey("STIN5_3").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("HR_RECOMMEND").Text))
                    strHrRecommend = e.Cell.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("APRROVED").Text))
                    strApproveStatus = e.Cell.Row.Cells.FromKey("APRROVED").Text.ToTrim();

                // The record holds 30 positional values. Adding, removing or reordering one
                // changes what every later slot holds, and a value that contains '&' shifts the
                // slots after it.
                string strFind = strId + "&" +
                                strEmpNo + "&" +
                                strLeaveCode + "&" +
                                strStartDate + "&" +
                                strEndDate + "&" +
                                strApproved + "&" +
                                strCancelFlag + "&" +
                                strArr[0, 0] + "&" +
                                strArr[1, 0] + "&" +
                                strArr[2, 0] + "&" +
                                strArr[3, 0] + "&" +
                                strArr[4, 0] + "&" +
                                strReason + "&" +
                                strArr[0, 1] + "&" +
                                strArr[1, 1] + "&" +
                                strArr[2, 1] + "&" +
                                strArr[3, 1] + "&" +
                                strArr[4, 1] + "&" +
                                strArr[0, 2] + "&" +
                                strArr[1, 2] + "&" +
                                strArr[2, 2] + "&" +
                                strArr[3, 2] + "&" +
                                strArr[4, 2] + "&" +
                                strArr[0, 3] + "&" +
                                strArr[1, 3] + "&" +
                                strArr[2, 3] + "&" +
                                strArr[3, 3] + "&" +
                                strArr[4, 3] + "&" +
                                strHrRecommend + "&" +
                                strApproveStatus;

                // If the record cannot be stored, no script is written. The connection is closed
                // on both paths.
                if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID, "eLeave", strFind))
                {
                    CloseDB();
                    return;
                }

                CloseDB();

                // showModalDialog blocks until the dialog closes. The page then navigates to
                // LeaveView.aspx with trans=Approve.
                Response.Write("<script>" +
                                "window.showModalDialog('LeaveView.aspx?" +
                                "company=" + HttpUtility.JavaScriptStringEncode(LoginSession.Company) + "" +
                                "&sid=" + HttpUtility.JavaScriptStringEncode(Session.SessionID) + "" +
                                "','newwindow','" +
                                "height=400, width=600, top=100, left=100," +
                                "titlebar=no, toolbar=no,statusbar=no, menubar=no," +
                                " scrollbars=no, location=no, resizable=no, status=no, fullscreen=yes');" +
                                "window.location = 'LeaveView.aspx?trans=Approve'" +
                                "</script>");

            }
            else if (e.Cell.Key == "VIEWFORM")
            {
                // Form view stores a session record with strFind still empty. The row's ID and
                // employee go in the report URL instead, together with the company, user, period
                // and session ID.
                OpenDB();

                string strId = string.Empty;
                string strEmpNo = string.Empty;
                string strFind = string.Empty;

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("AUTOINC").Text))
                    strId = e.Cell.Row.Cells.FromKey("AUTOINC").Text.ToTrim();

                if (!string.IsNullOrEmpty(e.Cell.Row.Cells.FromKey("EMPCODE").Text))
                    strEmpNo = e.Cell.Row.Cells.FromKey("EMPCODE").Text.ToTrim();

                if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID, "eLeave", strFind))
                {
                    CloseDB();
                    return;
                }

                CloseDB();

                Response.Write("<script>window.open('" + HttpUtility.JavaScriptStringEncode("cgi/lvrep.exe/view_form?company=" + LoginSession.Company + "&sname=" + LoginSession.EmpNo + "&logperiod=" + LoginSession.Period + "&emp_no=" + strEmpNo + "&id=" + strId + "&sid=" + Session.SessionID) + "','','')</script>");

            }

        }

        /// <summary>
        /// The page index must be set before BindData so that rebinding shows the requested page.
        /// BindData runs with the connection open.
        /// </summary>
        private void UltraWebGrid1_PageIndexChanged(object sender, Infragistics.WebUI.UltraWebGrid.PageEventArgs e)
        {
            UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = e.NewPageIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        #endregion

        /// <summary>
        /// Header cells get fixed captions, and data rows get their first cell reformatted. All
        /// four columns are styled xx-small, so rows are expected to have at least four cells.
        /// </summary>
        private void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                e.Row.Cells[0].Text = "Date";
                e.Row.Cells[1].Text = "Day";
                e.Row.Cells[2].Text = "Hour";
                e.Row.Cells[3].Text = "Am / Pm";

                e.Row.Cells[0].Style.Add("font-size", "xx-small");
                e.Row.Cells[1].Style.Add("font-size", "xx-small");
                e.Row.Cells[2].Style.Add("font-size", "xx-small");
                e.Row.Cells[3].Style.Add("font-size", "xx-small");

            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The cell text is parsed by DateUtil.GetDate, its time part is dropped, and it is
                // shown in dd-MMM-yyyy form.
                string strCompDateStr = DateUtil.GetDate(e.Row.Cells[0].Text.ToTrim()).Date.ToString("dd-MMM-yyyy");

                e.Row.Cells[0].Text = strCompDateStr;
                e.Row.Cells[0].Style.Add("font-size", "xx-small");
                e.Row.Cells[1].Style.Add("font-size", "xx-small");
                e.Row.Cells[2].Style.Add("font-size", "xx-small");
                e.Row.Cells[3].Style.Add("font-size", "xx-small");

            }
        }

        /// <summary>
        /// ItemIndex is -1 for header and footer items, so only data items are reformatted.
        /// Positions 0, 5 and 6 match Date, Applied On and Approved On in the leave check query's
        /// column order.
        /// </summary>
        private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemIndex > -1)
            {
                e.Item.Cells[0].Text = DateUtil.GetDateStr(e.Item.Cells[0].Text.ToTrim());
                e.Item.Cells[5].Text = DateUtil.GetDateStr(e.Item.Cells[5].Text.ToTrim());
                e.Item.Cells[6].Text = DateUtil.GetDateStr(e.Item.Cells[6].Text.ToTrim());
            }
        }
    }
}
