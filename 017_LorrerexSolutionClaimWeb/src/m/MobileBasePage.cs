/*
 * Sets up each mobile claim page: it picks the master page, marks the sign-in module as "Claim",
 * opens and closes the company database connection, and offers helpers for binding lists and
 * formatting claim status. OnPreInit runs first and chooses the master page and theme. OnInit sets
 * SignInToken.Module before the base initialisation reads it. OpenDb builds a DbToken from
 * SignInToken (DbType and Company) and application settings, then opens it through a DbConnect
 * that stays in DbConn until CloseDb releases it. The ClaimToken property and Service are read by
 * derived pages, and GetTravelSetting keeps its table in ViewState across postbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Data;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Claim.Web.Service;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.m
{
    /// <summary>
    /// The base page for all claim module mobile web pages
    /// </summary>
    public class MobileBasePage : Lorrerex.Solution.Web.Base.MobileBasePage
    {
        #region Protected Member Variables

        /// <summary>
        /// Holds the token of the last OpenDb call. It is assigned only after OpenConnection
        /// returns, so a failed open leaves the previous value in place.
        /// </summary>
        protected DbToken DbToken;
        /// <summary>
        /// Reused across OpenDb calls while it is non-null. CloseDb resets it to null, so the next
        /// OpenDb creates a new DbConnect.
        /// </summary>
        protected DbConnect DbConn;

        /// <summary>
        /// The claim web service.
        /// </summary>
        private ClaimService _service;
        #endregion

        #region Public Properties
        /// <summary>
        /// Get the ClaimToken stored in Session
        /// </summary>
        public ClaimToken ClaimToken {
            get
            {
                // Returns null when the session has no "ClaimToken" entry. Callers that read
                // members from the result need that entry to exist.
                if (Context.Session["ClaimToken"] != null)
                {
                    return (ClaimToken)Context.Session["ClaimToken"];
                }

                return null;
            }
        }

        /// <summary>
        /// Get the web service instance
        /// </summary>
        protected ClaimService Service
        {
            // Created on first use and then reused for the life of this page instance.
            get { return _service ?? (_service = new ClaimService()); }
        }

        /// <summary>
        /// Set the page title to the ribbon bar
        /// </summary>
        public string PageTitle
        {
            set
            {
                // This property can only be set. If there is no master page or no lblPageTitle
                // control, the title is dropped without error. The found control must be a Label,
                // or the cast throws.
                var masterPage = Page.Master;

                if (masterPage != null)
                {
                    var pageTitle = masterPage.FindControl("lblPageTitle");

                    if (pageTitle != null)
                    {
                        ((Label) pageTitle).Text = value;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Override the preinit
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            // With no "master" key the file is "~/m/Flatty.Master"; "?master=Plain" gives
            // "~/m/Plain.Master". With "?master=" the value is empty, so IsNullOrEmpty is true and
            // the page keeps its declared master.
            var master = Request.QueryString["master"] ?? "Flatty";

            if (!string.IsNullOrEmpty(master))
                Page.MasterPageFile = "~/m/" + master + ".Master";

            // Clears any theme so no App_Themes skin applies. ASP.NET only accepts a Theme change
            // during PreInit, which is why it is set here.
            Theme = "";
        }

        /// <summary>
        /// Override the OnInit event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Set the module of the sign-in token
            SignInToken.Module = "Claim";

            // Invoke the base OnInit event
            base.OnInit(e);
        }

        /// <summary>
        /// Open a DB connection
        /// </summary>
        /// <returns>
        /// Return True indicates DB connection is established
        /// </returns>
        protected bool OpenDb()
        {
            var token = new DbToken();
            var dbType = SignInToken.DbType;
            var dbPath = SignInToken.Company;
            // Both entries are always replaced by one of the two branches below.
            var dbAccess = new[] { "<db-user>", "<db-password>" };
            // A company-specific "<Company>-AdvDBRoot" key wins over the shared "AdvDBRoot". For
            // company "C01", "C01-AdvDBRoot" is read first. If neither key exists, Trim is called
            // on null and throws.
            var advPath = (ConfigurationManager.AppSettings[dbPath + "-AdvDBRoot"] != null)
                                ? ConfigurationManager.AppSettings[dbPath + "-AdvDBRoot"].Trim()
                                : ConfigurationManager.AppSettings["AdvDBRoot"].Trim();

            // Credentials come from AccessUtil only for SQL when both DBUserFilePath and DBUser
            // are configured. ADS, ADSOLEDB, or a missing key all fall back to SqlUser and
            // SqlPassword.
            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null
                && ConfigurationManager.AppSettings["DBUser"] != null
                && dbType == "SQL")
            {
                var util = new Lorrerex.Data.Utils.AccessUtil();
                dbAccess = util.GetAccess(ConfigurationManager.AppSettings["DBUserFilePath"], ConfigurationManager.AppSettings["DBUser"]);
            }

            else
            {
                dbAccess[0] = ConfigurationManager.AppSettings["SqlUser"];
                dbAccess[1] = ConfigurationManager.AppSettings["SqlPassword"];
            }

            // An unrecognised DbType matches no case. Server, Database, User and Id then stay
            // unset, yet the token is still passed to OpenConnection.
            switch (dbType)
            {
                    // Advantage ADS - Default
                case "ADS":
                    token.Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                    // With advPath "D:\Adv" and company "C01" this yields
                    // "D:\Adv\Company\C01\C01.add".
                    token.Database = advPath + "\\Company\\" + dbPath + "\\" + dbPath + ".add";
                    token.User = dbAccess[0];
                    token.Id = dbAccess[1];
                    // ADS uses ":" as the parameter prefix and SQL uses "@". ADSOLEDB sets no
                    // ParamSyntax.
                    token.ParamSyntax = ":";
                    token.DbSource = DbSource.ADS;
                    break;

                    // Advantage ADS for DB Admin
                case "ADSOLEDB":
                    token.Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                    token.Database = advPath + "\\Company\\" + dbPath + "\\" + dbPath + ".add";
                    token.User = dbAccess[0];
                    token.Id = dbAccess[1];
                    token.DbSource = DbSource.ADSOLEDB;
                    break;

                    // SQL Server
                case "SQL":
                    token.Server = ConfigurationManager.AppSettings["SqlServer"].Trim();
                    // For SQL Server the company name is used directly as the database name.
                    token.Database = dbPath;
                    token.User = dbAccess[0];
                    token.Id = dbAccess[1];
                    token.ParamSyntax = "@";
                    token.DbSource = DbSource.SQL;
                    break;
            }

            // Uses LogFilePath only when the key exists and is non-empty. Otherwise it uses
            // Log\Log.txt mapped under the application root.
            token.DebugFilePath = ConfigurationManager.AppSettings.AllKeys.Contains("LogFilePath")
                                  && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogFilePath"])
                                      ? ConfigurationManager.AppSettings["LogFilePath"].Trim()
                                      : Context.Server.MapPath(@"~\Log\Log.txt");

            if (DbConn == null) DbConn = new DbConnect();

            // The connection is opened before DbToken is assigned, so DbToken only ever refers to
            // a token that OpenConnection accepted.
            DbConn.OpenConnection(token);
            DbToken = token;

            // There is no path that returns false; the method returns true once OpenConnection has
            // returned.
            return true;
        }

        /// <summary>
        /// Close the DB connection
        /// </summary>
        protected void CloseDb()
        {
            // Does nothing when no connection was opened. Clearing DbConn afterwards makes the
            // next OpenDb build a new DbConnect.
            if (DbConn != null)
                DbConn.CloseConnection();

            DbConn = null;
        }

        #region Databind Helper Functions

        /// <summary>
        /// Add items to a dropdown list control
        /// </summary>
        /// <param name="ddl">
        /// The Ddl object need to be bound in code behind
        /// </param>
        /// <param name="dt">
        /// Data Table contain values that need to be bound to the DDL
        /// </param>
        /// <param name="isJoin">
        /// Flag to enable/disable concatenation of column value with another column value
        /// </param>
        /// <param name="valueField">
        /// The value column of the Data Table
        /// </param>
        /// <param name="textField">
        /// The text column of the Data Table
        /// </param>
        protected void BindDdl(DropDownList ddl, DataTable dt, bool isJoin = false,
                               string valueField = "CODE", string textField = "DESC")
        {
            // Clearing first makes each call replace the list rather than append to it. A null or
            // empty table leaves the list empty.
            ddl.Items.Clear();

            if (dt == null || dt.Rows.Count == 0)
                return;

            // Each row becomes one item, with values passed through ToTrim. With isJoin false, a
            // row with CODE "A01" and DESC "Taxi" gives text "Taxi" and value "A01". With isJoin
            // true the text comes from WebUtil.GetDdlText, arranged by SignInToken.DdlCodeLayout,
            // and the value stays "A01".
            foreach (DataRow item in dt.Rows)
                ddl.Items.Add(isJoin ? new ListItem(WebUtil.GetDdlText(item[valueField].ToTrim(), item[textField].ToTrim(), SignInToken.DdlCodeLayout),
                              item[valueField].ToTrim()) : new ListItem(item[textField].ToTrim(), item[valueField].ToTrim())
                    );
        }

        /// <summary>
        /// Add items to a dropdown list control
        /// </summary>
        /// <param name="ddl">
        /// The Ddl object need to be bound in code behind
        /// </param>
        /// <param name="dt">
        /// Data Table contain values that need to be bound to the DDL
        /// </param>
        /// <param name="isJoin">
        /// Flag to enable/disable concatenation of column value with another column value
        /// </param>
        /// <param name="valueField">
        /// The value column of the Data Table
        /// </param>
        /// <param name="textField">
        /// The text column of the Data Table
        /// </param>
        protected void BindDdl(UiMultiSelect ddl, DataTable dt, bool isJoin = false,
                              string valueField = "CODE", string textField = "DESC")
        {
            // Same binding as the DropDownList overload, applied to a UiMultiSelect.
            ddl.Items.Clear();

            if (dt == null || dt.Rows.Count == 0)
                return;

            foreach (DataRow item in dt.Rows)
                ddl.Items.Add(isJoin ? new ListItem(WebUtil.GetDdlText(item[valueField].ToTrim(), item[textField].ToTrim(), SignInToken.DdlCodeLayout),
                              item[valueField].ToTrim()) : new ListItem(item[textField].ToTrim(), item[valueField].ToTrim())
                    );
        }

        /// <summary>
        /// Add items to a dropdown list control
        /// </summary>
        /// <param name="ddl">
        /// The Ddl object need to be bound in code behind
        /// </param>
        /// <param name="dts">
        /// Dictionary contain values that need to be bound to the DDL
        /// </param>
        /// <param name="isJoin">
        /// Flag to enable/disable concatenation of column value with another column value
        /// </param>
        protected void BindDdl(DropDownList ddl, Dictionary<string, string> dts, bool isJoin = false)
        {
            // The dictionary must not be null, since foreach on null throws. Keys become item
            // values and values become item texts, in the dictionary's enumeration order. An empty
            // dictionary just clears the list.
            ddl.Items.Clear();

            foreach (var item in dts)
                ddl.Items.Add(isJoin ? new ListItem(WebUtil.GetDdlText(item.Key, item.Value, SignInToken.DdlCodeLayout), item.Key) : new ListItem(item.Value, item.Key)
                    );
        }

        /// <summary>
        /// Add items to a dropdown list control
        /// </summary>
        /// <param name="ddl">
        /// The Ddl object need to be bound in code behind
        /// </param>
        /// <param name="dts">
        /// Dictionary contain values that need to be bound to the DDL
        /// </param>
        /// <param name="isJoin">
        /// Flag to enable/disable concatenation of column value with another column value
        /// </param>
        protected void BindDdl(UiMultiSelect ddl, Dictionary<string, string> dts, bool isJoin = false)
        {
            // Same binding as the DropDownList dictionary overload, applied to a UiMultiSelect.
            ddl.Items.Clear();

            foreach (var item in dts)
                ddl.Items.Add(isJoin ? new ListItem(WebUtil.GetDdlText(item.Key, item.Value, SignInToken.DdlCodeLayout), item.Key) : new ListItem(item.Value, item.Key)
                    );
        }

        /// <summary>
        /// Get Travel Expense Setting
        /// </summary>
        /// <param name="vsTravelExpenseSetting">
        /// Viewstate for Travel Expense Setting
        /// </param>
        /// <returns>
        /// Return the Travel Expense Setting
        /// </returns>
        protected DataTable GetTravelSetting(string vsTravelExpenseSetting)
        {
            // The table is cached in ViewState under the caller's key. Only the first call, per
            // key, queries CodeManager; later calls and postbacks get the stored table back.
            if (ViewState[vsTravelExpenseSetting] != null)
                return (DataTable)ViewState[vsTravelExpenseSetting];

            var mobilityMgr = new CodeManager(Credential);
            var dt = mobilityMgr.GetTravelExpenseSetting();
            ViewState.Add(vsTravelExpenseSetting, dt);

            return dt;
        }

        /// <summary>
        /// Maps approval and status to a label. approved "TRUE" gives Approved and "FALSE" gives
        /// Rejected, compared with EqualsIngoreCase. Otherwise status "2" gives Pending, "0" gives
        /// Draft, and an empty status gives Draft.
        /// </summary>
        protected string SetClaimStatus(string approved, string status)
        {
            if (approved.EqualsIngoreCase("TRUE"))
                return "<span class='label label-success pull-right'>Approved</span>";
            else if (approved.EqualsIngoreCase("FALSE"))
                return "<span class='label label-danger pull-right'>Rejected</span>";
            else if (!string.IsNullOrEmpty(status))
                return status.ToInt() > 0 ? "<span class='label label-warning pull-right'>Pending</span>" : "<span class='label label-default pull-right'>Draft</span>";

            else
                return "<span class='label label-default pull-right'>Draft</span>";

        }
        #endregion
    }
}
