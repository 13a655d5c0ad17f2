/*
 * Builds a page of links to ADLogin.aspx, one per company, for a signed-in Windows user. When an
 * OpenId URL is configured, Page_Load first sends users without a usable session token there. It
 * then reads the company list from a master database and drops excluded codes. Depending on the
 * ADMenu setting, it also checks each company's own database for an active employee or a SETUP
 * cross-login row, opening it through OpenDB and the shared TokenDb field. Each company that
 * passes becomes an anchor carrying the company code and the period picked in the year and month
 * lists.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using System.Web.Configuration;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution
{
    public partial class ADMenu : System.Web.UI.Page
    {
        /// <summary>
        /// Connection settings for one company's database. OpenDB rebuilds this for each company
        /// row, and Page_Load reads it right afterwards.
        /// </summary>
        DbToken TokenDb;

        /// <summary>
        /// Connection to the master database that holds the company list. It is closed and set to
        /// null when the list is done or when its query fails.
        /// </summary>
        DbConnect Tp8DbConn;

        /// <summary>
        /// Runs in order: the login-token check, filling the period lists on first load, and
        /// building the links from the company list.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // With no OpenIdUrl setting the token check is skipped entirely. Response.Redirect
            // with one argument ends the response, so the rest of the method does not run for a
            // redirected user.
            string sOpenId = System.Configuration.ConfigurationManager.AppSettings["OpenIdUrl"];
            if (!String.IsNullOrEmpty(sOpenId))
            {
                // Without a valid login token go to the OpenId login page
                if (Session["LoginToken"] == null)
                {
                    Response.Redirect(sOpenId);
                }
                else if (String.IsNullOrEmpty(((LoginToken)Session["LoginToken"]).EmpNo))
                {
                    Response.Redirect(sOpenId);
                }
            }

            if (!IsPostBack)
            {
                // This runs only on first load, so a postback keeps the user's picks. The index is
                // the month minus one, so in March item 2 is chosen, which relies on the list
                // running January to December.
                ddlMonth.SelectedIndex = (int)DateTime.Now.Month - 1;

                int iNow, iLast, iLast2, iLast3, iNext;
                iNow = DateTime.Now.Year;
                iLast = DateTime.Now.Year - 1;
                iLast2 = DateTime.Now.Year - 2;
                iLast3 = DateTime.Now.Year - 3;
                iNext = DateTime.Now.Year + 1;

                // For a current year Y the list is Y-3, Y-2, Y-1, Y and, when ShowNextYear is "1",
                // Y+1. Index 3 is therefore always Y.
                ddlYear.Items.Clear();
                ddlYear.Items.Add(iLast3.ToString());
                ddlYear.Items.Add(iLast2.ToString());
                ddlYear.Items.Add(iLast.ToString());
                ddlYear.Items.Add(iNow.ToString());
                if (System.Configuration.ConfigurationManager.AppSettings["ShowNextYear"] != null && System.Configuration.ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "1")
                    ddlYear.Items.Add(iNext.ToString());
                ddlYear.SelectedIndex = 3;
            }

            // ConnectionType must be set. Any value other than ADS or ADSOLEDB leaves the page
            // with no company links.
            string sConnType = System.Configuration.ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
            if (sConnType == "ADS" || sConnType == "ADSOLEDB")
            {
                // The master token is built here rather than through OpenDB, because its database
                // is AdvDBRoot itself, not a company path under it.
                DbToken TokenAd = new DbToken();
                TokenAd.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                TokenAd.Database = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();

                TokenAd.User = "DB_USER_PLACEHOLDER";
                TokenAd.Id = "DB_PASSWORD_PLACEHOLDER";

                if (sConnType == "ADS") TokenAd.DbSource = 3;
                else if (sConnType == "ADSOLEDB") TokenAd.DbSource = 2;
                if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null) TokenAd.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null) TokenAd.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                TokenAd.ParamSyntax = ":";

                Tp8DbConn = new DbConnect();
                // If the master connection fails, a prompt shows its error and no links are built.
                if (!Tp8DbConn.OpenConnection(TokenAd))
                {
                    MsgBox.MsgPrompt(this, "TP8DbConn: " + Tp8DbConn.ErrMsg);
                }
                else
                {
                    string sQry = "select company_code,company_name from mcompany order by company_code";
                    IDataReader dc = null;
                    // Reads the code and name of every company in code order. Later code uses
                    // column 0 as the code and column 1 as the name.
                    bool bSuccess = Tp8DbConn.FillReader(sQry, false, ref dc);
                    if (!bSuccess)
                    {
                        MsgBox.MsgPrompt(this, Tp8DbConn.ErrMsg);
                        Tp8DbConn.CloseConnection();
                        Tp8DbConn = null;
                    }
                    else
                    {
                        // ExcludeCompany is split on commas without trimming each entry. So "A, B"
                        // holds "A" and " B", and an entry only matches a trimmed code exactly.
                        string[] sCompanyExclude = null;
                        if (System.Configuration.ConfigurationManager.AppSettings["ExcludeCompany"] != null)
                        {
                            sCompanyExclude = System.Configuration.ConfigurationManager.AppSettings["ExcludeCompany"].ToString().Trim().Split(',');
                        }

                        litADLink.Text = "";
                        string sCrossDomain = string.Empty;
                        // sUser is shared across loop passes. In ADMenu mode 2 the first pass
                        // strips a domain prefix, and later passes see the bare name.
                        string sUser = User.Identity.Name;
                        while (dc.Read())
                        {
                            bool bServed = true;
                            bool bIsCrossCompany = false;
                            string sCrossEmpId = string.Empty;
                            string sCrossComId = string.Empty;

                            if (sCompanyExclude != null)
                            {
                                for (int i = 0; i < sCompanyExclude.Length; i++)
                                {
                                    if (sCompanyExclude[i] == dc[0].ToString().Trim())
                                        bServed = false;
                                }
                            }

                            // Modes 2 and 3 first set bServed to false, which overrides the
                            // exclusion test, so only the EMPLOYEE lookup decides. Any other
                            // ADMenu value keeps the exclusion result.
                            if (System.Configuration.ConfigurationManager.AppSettings["ADMenu"] != null && System.Configuration.ConfigurationManager.AppSettings["ADMenu"].ToString() == "2")
                            {
                                bServed = false;

                                // OpenDB fills TokenDb for this company before the per-company
                                // connection is opened with it.
                                OpenDB(dc[0].ToString().Trim());
                                DbConnect Db = new DbConnect();
                                Db.OpenConnection(TokenDb);

                                if (sUser.Contains("\\"))
                                {
                                    string[] u = sUser.Split('\\');
                                    sCrossDomain = u[0].ToString();
                                    sUser = u[1].ToString();
                                }
                                // Quotes in the name are doubled before it goes into the literal.
                                // The user counts as served when any employee row without a
                                // termination date has that Windows id, compared in upper case.
                                sQry = "select EMP_NO from EMPLOYEE where TERMINATION_DATE is null and upper(WIN_ID) = '" + sUser.ToUpper().Replace("'", "''") + "' order by EMP_NO";
                                bSuccess = Db.OpenTable(sQry, false, "EMPLOYEE");
                                // If the query fails, this company gets no link, "#" plus its code
                                // is appended to lblErrMsg, and continue moves to the next
                                // company.
                                if (!bSuccess)
                                {
                                    Db.CloseConnection();
                                    Db = null;
                                    lblErrMsg.Text += "#" + dc[0].ToString().Trim();
                                    continue;
                                }
                                if (Db.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0) bServed = true;
                                Db.dbDataSet.Tables["EMPLOYEE"].Dispose();
                                Db.CloseConnection();
                                Db = null;
                            }
                            else if (System.Configuration.ConfigurationManager.AppSettings["ADMenu"] != null && System.Configuration.ConfigurationManager.AppSettings["ADMenu"].ToString() == "3")
                            {
                                // Mode 3 runs the same employee check, but matches sUser as it
                                // stands, without stripping a domain prefix here.
                                bServed = false;

                                OpenDB(dc[0].ToString().Trim());
                                DbConnect Db = new DbConnect();
                                Db.OpenConnection(TokenDb);

                                sQry = "select EMP_NO from EMPLOYEE where TERMINATION_DATE is null and upper(WIN_ID) = '" + sUser.ToUpper().Replace("'", "''") + "' order by EMP_NO";
                                bSuccess = Db.OpenTable(sQry, false, "EMPLOYEE");
                                if (!bSuccess)
                                {
                                    Db.CloseConnection();
                                    Db = null;
                                    lblErrMsg.Text += "#" + dc[0].ToString().Trim();
                                    continue;
                                }
                                if (Db.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)  bServed = true;
                                Db.dbDataSet.Tables["EMPLOYEE"].Dispose();

                                // The SETUP table is searched for a cross-company login only when
                                // no employee row matched.
                                if (!bServed)
                                {
                                    sQry = "select EMPID,EMPCOM,WIN_ID from SETUP where upper(WIN_ID) = '" + sUser.ToUpper().Replace("'", "''") + "'";
                                    bSuccess = Db.OpenTable(sQry, false, "SETUP");
                                    if (!bSuccess)
                                    {
                                        Db.CloseConnection();
                                        Db = null;
                                        lblErrMsg.Text += "#" + dc[0].ToString().Trim();
                                        continue;
                                    }
                                    // Only the first SETUP row is used. Its WIN_ID is compared
                                    // again in upper case, and when it is equal, its EMPID and
                                    // EMPCOM are kept for the link.
                                    if (Db.dbDataSet.Tables["SETUP"].Rows.Count > 0)
                                    {
                                        //grant cross login
                                        if (Db.dbDataSet.Tables["SETUP"].Rows[0]["WIN_ID"].ToStringTrim().ToUpper() == sUser.ToUpper())
                                        {
                                            bIsCrossCompany = true;
                                            sCrossEmpId = Db.dbDataSet.Tables["SETUP"].Rows[0]["EMPID"].ToStringTrim();
                                            sCrossComId = Db.dbDataSet.Tables["SETUP"].Rows[0]["EMPCOM"].ToStringTrim();
                                        }
                                    }
                                    Db.dbDataSet.Tables["SETUP"].Dispose();
                                }
                                Db.CloseConnection();
                                Db = null;
                            }

                            // A served user gets a plain link. Otherwise a cross-company match
                            // gets a link that also carries crosscompany and empid. If neither
                            // holds, the company gets no link.
                            if (bServed)
                            {
                                // normal user login from datbase list
                                litADLink.Text += "<a href='/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?company=" + dc[0].ToString().Trim().Replace("#", "");
                                // A "#" is removed from the code in the company parameter, and its
                                // position is sent as hash. For code "AB#1" the link carries
                                // company=AB1 and hash=2.
                                if (dc[0].ToString().Trim().Contains("#")) litADLink.Text += "&hash=" + dc[0].ToString().Trim().IndexOf('#');
                                // logperiod is the selected year value followed directly by the
                                // selected month value. logcycle is fixed at E.
                                litADLink.Text += "&logperiod=" + ddlYear.SelectedValue + ddlMonth.SelectedValue + "&logcycle=E'>[" + dc[0].ToString().Trim() + "] - " + dc[1].ToString().Trim() + "</a><br><br>";
                            }
                            else if (bIsCrossCompany)
                            {
                                // for SETUP table cross login
                                litADLink.Text += "<a href='/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?company=" + dc[0].ToString().Trim().Replace("#", "");
                                litADLink.Text += "&crosscompany=" + sCrossComId + "&empid=" + sCrossEmpId;
                                if (dc[0].ToString().Trim().Contains("#")) litADLink.Text += "&hash=" + dc[0].ToString().Trim().IndexOf('#');
                                litADLink.Text += "&logperiod=" + ddlYear.SelectedValue + ddlMonth.SelectedValue + "&logcycle=E'>[" + dc[0].ToString().Trim() + "] - " + dc[1].ToString().Trim() + "</a><br><br>";
                            }
                        }

                        // Reached only after all rows are read. The master connection is released
                        // here.
                        Tp8DbConn.CloseConnection();
                        Tp8DbConn = null;

                        // The user name ends the label, after any "#code" failure markers; in mode
                        // 2 it is the name without its domain prefix.
                        lblErrMsg.Text += sUser;

                        // An err query parameter replaces all the label text, markers and name
                        // included, with a fixed message.
                        if (!String.IsNullOrEmpty(Request["err"]))
                            lblErrMsg.Text = "You have no valid account for this database.";
                    }
                }
            }
        }

        /// <summary>
        /// Fills TokenDb for one company code, choosing server, database and credentials by
        /// ConnectionType. An unmatched ConnectionType leaves TokenDb with only the debug settings.
        /// </summary>
        private void OpenDB(string sCompany)
        {
            TokenDb = new DbToken();

            string[] sAuth = new string[2];
            sAuth[0] = "DB_USER_PLACEHOLDER";
            sAuth[1] = "DB_PASSWORD_PLACEHOLDER";

            // AccessUtil replaces the default pair only when both DBUserFilePath and DBUser are
            // set. Only DBUser is passed, and the returned array is read as user at index 0 and id
            // at index 1.
            if (System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"] != null && System.Configuration.ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil AC = new AccessUtil();
                sAuth = AC.GetAccessInfo(System.Configuration.ConfigurationManager.AppSettings["DBUser"].ToString());
            }

            string sConn = System.Configuration.ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
            if (sConn == "ADS")
            {
                TokenDb.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                // A per-company key "<code>-AdvDBRoot" overrides AdvDBRoot. For code AB and root
                // R, the database is R\Company\AB\AB.add.
                if (System.Configuration.ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"] != null)
                    TokenDb.Database = System.Configuration.ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"].ToString().Trim() + "\\Company\\" + sCompany + "\\" + sCompany + ".add";
                else
                    TokenDb.Database = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim() + "\\Company\\" + sCompany + "\\" + sCompany + ".add";
                TokenDb.User = sAuth[0];
                TokenDb.Id = sAuth[1];
                // DbSource 3 and ":" parameters match the master token that Page_Load builds for
                // ADS.
                TokenDb.DbSource = 3;
                TokenDb.ParamSyntax = ":";
            }
            else if (sConn == "ADSOLEDB")
            {
                TokenDb.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                if (System.Configuration.ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"] != null)
                    TokenDb.Database = System.Configuration.ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"].ToString().Trim() + "\\Company\\" + sCompany + "\\" + sCompany + ".add";
                else
                    TokenDb.Database = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim() + "\\Company\\" + sCompany + "\\" + sCompany + ".add";
                TokenDb.User = sAuth[0];
                TokenDb.Id = sAuth[1];
                // Uses the same path rules as ADS and differs only in DbSource 2.
                TokenDb.DbSource = 2;
                TokenDb.ParamSyntax = ":";
            }
            else if (sConn == "SQL")
            {
                TokenDb.Server = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                // For SQL the company code is used directly as the database name.
                TokenDb.Database = sCompany;
                TokenDb.User = sAuth[0];
                TokenDb.Id = sAuth[1];
                TokenDb.DbSource = 1;
                TokenDb.ParamSyntax = "@";
                // SqlUser and SqlPassword, when set, take precedence over the credentials from the
                // default pair or AccessUtil.
                if (System.Configuration.ConfigurationManager.AppSettings["SqlUser"] != null) TokenDb.User = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                if (System.Configuration.ConfigurationManager.AppSettings["SqlPassword"] != null) TokenDb.Id = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
            }
            // Debug settings are copied for every connection type, as for the master token.
            if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null) TokenDb.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
            if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null) TokenDb.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();
        }
    }
}
