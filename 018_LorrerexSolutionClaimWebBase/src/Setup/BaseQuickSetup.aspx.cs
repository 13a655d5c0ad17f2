/*
 * Drives the admin quick-setup grid that installs and removes standard claim codes. Page_Load
 * first checks that benefit schemes exist, then loads the existing claim codes into
 * ClaimCodeTable; on the first request it binds the grid from a template XML list. RowDataBound
 * matches each template row against ClaimCodeTable by install key to prefill values, lock
 * checkboxes and switch installed rows to a Remove action. RowCommand sends Install or Remove to
 * private routines, which write or delete the claim code together with its per-scheme settings,
 * sub claims, group fields, travel settings, mail templates and entitlements. ClaimCodeTable must
 * be loaded before any binding, because RowDataBound reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using XmlUtil = Lorrerex.Solution.Claim.Core.Utils.XmlUtil;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public partial class BaseQuickSetup : BasePage
    {
        #region Private Constant/Enum

        /// <summary>
        /// Holds grid column indexes. Entitlement is position 6 in gvSetup.Columns, which
        /// InitControls shows or hides, so this value must move if the column order in the grid
        /// markup changes.
        /// </summary>
        private struct Column
        {
            public const int Entitlement = 6;
        }
        #endregion

        #region Protected Field
        /// <summary>
        /// Claim codes as they stand in storage, reloaded on every request that finds at least one
        /// benefit scheme. RowDataBound filters it by INSTALL_KEY, and by CODE, to decide whether a
        /// template row is already installed. It stays null when the benefit-scheme check fails,
        /// because loading is skipped in that case.
        /// </summary>
        protected DataTable ClaimCodeTable;
        #endregion

        #region Protected Methods
        /// <summary>
        /// InitControls runs first, so a page with no role is hidden before anything else happens.
        /// An empty "BEN" list stops the load at a prompt. Without that check, installs would write
        /// no settings, since InsertSettingConfig loops over those same benefit-scheme rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            var dropDown = new DropDownListManager(Credential, ClaimToken);
            DataTable medSettingTable = dropDown.Get("BEN").ToTable();
            if (medSettingTable.Rows.Count == 0)
            {
                MsgBox.Prompt(Page, string.Format("Please {0}.", " setup benefit scheme."));
            }
            else
            {
                var codeManager = new CodeManager(Credential);
                ClaimCodeTable = codeManager.GetClaimCode();

                // Only hr and admin roles get a bound grid. Any other role hides the whole page,
                // even though the class attribute names admin.
                switch (Credential.Role)
                {
                    case "hr":
                    case "admin":
                        // Binding happens only on the first request. On postback the rows keep the
                        // values the user typed into the claim code and description boxes, so
                        // RowCommand reads those values and not template defaults.
                        if (!Page.IsPostBack)
                        {
                            this.BindData();
                        }
                        break;
                    default:
                        Page.Visible = false;
                        break;
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// CommandArgument means two different things. For GOTO it holds the claim code, which
        /// RowDataBound copies onto btnGoTo. For Install and Remove it holds the row index, which
        /// RowDataBound writes onto btnAction, and that index is used to read the row's data keys
        /// and its input controls.
        /// </summary>
        protected void gvSetup_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "GOTO")
            {
                // The role, the claim code and a return page are joined into one query string and
                // AES-encrypted as a whole. The return stops the code below from trying to parse
                // the claim code as a row index.
                Response.Redirect("EntitlementSetup.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role + "&code=" + e.CommandArgument + "&url=QuickSetup.aspx"));
                return;
            }

            // Data key value 0 is the install key and value 1 is the template file name, which
            // Install copies. Both come from the bound template row.
            var key = gvSetup.DataKeys[e.CommandArgument.ToInt()].Values[0].ToTrim();
            var templateFile = gvSetup.DataKeys[e.CommandArgument.ToInt()].Values[1].ToTrim();
            var txtClaimCode = (TextBox)(gvSetup.Rows[e.CommandArgument.ToInt()].FindControl("txtClaimCode"));
            var txtDescription = (TextBox)(gvSetup.Rows[e.CommandArgument.ToInt()].FindControl("txtDescription"));
            var chkWithGst = (CheckBox)(gvSetup.Rows[e.CommandArgument.ToInt()].FindControl("chkWithGst"));
            var chkWithSubClaim = (CheckBox)(gvSetup.Rows[e.CommandArgument.ToInt()].FindControl("chkWithSubClaim"));

            // Any command name other than Install or Remove falls through and does nothing.
            switch (e.CommandName)
            {
                case "Install":
                    this.Install(key, templateFile, txtClaimCode.Text.Trim(), txtDescription.Text.Trim(), chkWithGst.Checked, chkWithSubClaim.Checked);
                    break;
                case "Remove":
                    this.Remove(key, txtClaimCode.Text.Trim(), chkWithSubClaim.Checked);
                    break;
            }
        }

        protected void gvSetup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no DataRowView, so they are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dr = (System.Data.DataRowView)e.Row.DataItem;
                var txtKey = dr["Key"].ToTrim();
                var lblClaimType = (Label)e.Row.FindControl("lblClaimType");
                if (lblClaimType != null && !string.IsNullOrEmpty(dr["ClaimType"].ToTrim()))
                {
                    lblClaimType.Text = dr["ClaimType"].ToTrim();
                }

                var txtClaimCode = (TextBox)e.Row.FindControl("txtClaimCode");
                var txtDescription = (TextBox)e.Row.FindControl("txtDescription");
                var chkWithGst = (CheckBox)e.Row.FindControl("chkWithGst");
                var chkWithSubClaim = (CheckBox)e.Row.FindControl("chkWithSubClaim");
                var btnAction = (Button)e.Row.FindControl("btnAction");
                if (btnAction != null)
                {
                    // The index is written with the invariant culture so that RowCommand's ToInt
                    // turns it back into the same row of DataKeys and Rows.
                    btnAction.CommandArgument = e.Row.RowIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                var btnGoTo = (ImageButton)e.Row.FindControl("btnGoTo");

                if (ClaimCodeTable != null && ClaimCodeTable.Rows.Count > 0)
                {
                    // Only the first code with this install key is used to prefill the row. If
                    // several claim codes share one key, dvCode[0] decides which one is shown.
                    var dvCode = new DataView(ClaimCodeTable) { RowFilter = "INSTALL_KEY='" + txtKey + "'" };
                    if (dvCode.Count > 0)
                    {
                        if (txtClaimCode != null)
                        {
                            txtClaimCode.Text = dvCode[0].Row["CODE"].ToTrim();
                        }
                        if (txtDescription != null)
                        {
                            txtDescription.Text = dvCode[0].Row["DESC"].ToTrim();
                        }
                        if (chkWithGst != null)
                        {
                            // An empty WITHGST value leaves the box unchecked without converting
                            // the empty string. WITHSUBCLAIM below follows the same rule.
                            chkWithGst.Checked = !string.IsNullOrEmpty(dvCode[0].Row["WITHGST"].ToTrim()) && dvCode[0].Row["WITHGST"].ToBoolean();
                        }
                        if (chkWithSubClaim != null)
                        {
                            chkWithSubClaim.Checked = !string.IsNullOrEmpty(dvCode[0].Row["WITHSUBCLAIM"].ToTrim()) && dvCode[0].Row["WITHSUBCLAIM"].ToBoolean();
                        }
                        if (btnGoTo != null) {
                            btnGoTo.CommandArgument = dvCode[0].Row["CODE"].ToTrim();
                        }
                    }
                }

                if (txtClaimCode != null)
                {
                    // These fixed per-key rules override the prefilled values above, and keys are
                    // compared in upper case. TRANS forces sub claims on, because Install always
                    // creates transport sub claims. PERDIEM and TRAVEL_REQ force sub claims and
                    // GST off. TRAVEL_EXP forces sub claims on and GST off.
                    if (txtKey.ToUpper() == "TRANS" && chkWithSubClaim != null)
                    {
                        chkWithSubClaim.Enabled = false;
                        chkWithSubClaim.Checked = true;
                    }

                    if (txtKey.ToUpper() == "PERDIEM")
                    {
                        if (chkWithSubClaim != null)
                        {
                            chkWithSubClaim.Enabled = false;
                            chkWithSubClaim.Checked = false;
                        }
                        if (chkWithGst != null)
                        {
                            chkWithGst.Enabled = false;
                            chkWithGst.Checked = false;
                        }
                    }

                    if (txtKey.ToUpper() == "TRAVEL_REQ")
                    {
                        if (chkWithSubClaim != null)
                        {
                            chkWithSubClaim.Enabled = false;
                            chkWithSubClaim.Checked = false;
                        }

                        if (chkWithGst != null)
                        {
                            chkWithGst.Enabled = false;
                            chkWithGst.Checked = false;
                        }
                    }

                    if (txtKey.ToUpper() == "TRAVEL_EXP")
                    {
                        if (chkWithSubClaim != null)
                        {
                            chkWithSubClaim.Enabled = false;
                            chkWithSubClaim.Checked = true;
                        }

                        if (chkWithGst != null)
                        {
                            chkWithGst.Enabled = false;
                            chkWithGst.Checked = false;
                        }
                    }

                    // The exact match needs both the key and the claim code now in the text box. A
                    // row prefilled from a stored code normally matches here. A row with no stored
                    // code has an empty box, so it matches only a stored code that is also empty.
                    DataView dvCode = new DataView(ClaimCodeTable);
                    dvCode.RowFilter = "INSTALL_KEY='" + txtKey.Replace("'", "''") + "' and CODE='" + txtClaimCode.Text.Replace("'", "''") + "'";

                    if (dvCode.Count > 0)
                    {
                        // Installed rows become read-only, leaving Remove as the only action.
                        // Remove then receives the same code and sub-claim flag that were stored.
                        txtClaimCode.Enabled = false;

                        if (txtDescription != null)
                        {
                            txtDescription.Enabled = false;
                        }

                        if (chkWithGst != null)
                        {
                            chkWithGst.Enabled = false;
                        }

                        if (chkWithSubClaim != null)
                        {
                            chkWithSubClaim.Enabled = false;
                        }

                        if (btnAction != null)
                        {
                            btnAction.Text = "Remove";
                            btnAction.CommandName = "Remove";
                        }

                        // GoTo becomes visible only for installed rows. Its CommandArgument was
                        // set from the first key match above.
                        if (btnGoTo != null) {
                            btnGoTo.Visible = true;
                        }
                    }
                }
            }
        }

        protected void gvSetup_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvSetup_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvSetup_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvSetup_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Binds the data.
        /// </summary>
        private void BindData()
        {
            // StandardInstall.xml supplies the list of installable claim types in its first table.
            // Rows for features switched off in ClaimToken are dropped before binding.
            var ds = new DataSet();
            var templateXml = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + "StandardInstall.xml");
            ds.ReadXml(templateXml);

            DataTable dt = ds.Tables[0];
            if (!ClaimToken.EnablePerDiem)
            {
                // Select returns an array, so deleting inside the loop does not disturb the
                // enumeration. Rows freshly read from XML are in the Added state, so Delete
                // removes them from the table outright and they never reach the grid.
                var drs = dt.Select("key='PERDIEM'");
                foreach (DataRow dr in drs) dr.Delete();
            }

            if (!ClaimToken.EnableTravelRequest)
            {
                var drs = dt.Select("key='TRAVEL_REQ' or key='TRAVEL_EXP'");
                foreach (DataRow dr in drs) dr.Delete();
            }

            this.gvSetup.DataSource = dt;
            this.gvSetup.DataBind();
        }

        private void InitControls()
        {
            // An empty role hides the page. Page_Load still goes on to query benefit schemes
            // afterwards.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Quick Setup";
                // The entitlement column is hidden whenever yearly entitlement is enabled.
                // Example: EnableYearlyEntitlement true means Visible is false.
                this.gvSetup.Columns[Column.Entitlement].Visible = !ClaimToken.EnableYearlyEntitlement;
            }
        }

        /// <summary>
        /// Validation stops at the first failure, checked in this order: claim code missing,
        /// description missing, then a MED code with the same value. Install then runs
        /// Initialization, inserts the code, copies and processes the template XML, and adds
        /// settings, sub claims, group fields, travel settings and mail templates in that order.
        /// </summary>
        private void Install(string key, string template, string claimCode, string description, bool withGst, bool withSubClaim)
        {
            var codeManager = new CodeManager(Credential);
            if (string.IsNullOrEmpty(claimCode))
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "claim code"));
            }
            else if (string.IsNullOrEmpty(description))
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "description"));
            }
            else if (codeManager.IsCodeExist(claimCode, null, null, "MED", null))
            {
                MsgBox.Prompt(Page, string.Format("Same record exists."));
            }
            else
            {
                // The initialization only execute once
                Initialization();

                // ProrateMethod becomes "F" when a financial-year start month is set, for example
                // 4, and "C" when it is 0. TemplateFile joins the company and the code, then
                // passes through GetFileNameWithoutExtension, which drops anything after the last
                // dot. Example: company "C1" and code "MED.01" give "C1_MED". IsTransportClaim is
                // true only for the TRANS key.
                CodeEntity codeEntity = new CodeEntity
                {
                    Category = "MED",
                    ProcessMethod = "default",
                    ProrateMethod = ClaimToken.FinancialYearStartMonth > 0 ? "F" : "C",
                    Code = claimCode,
                    Description = description,
                    WithGst = withGst,
                    WithSubClaim = withSubClaim,
                    InstallKey = key,
                    TemplateFile = Path.GetFileNameWithoutExtension(SignInToken.Company + "_" + claimCode),
                    IsTransportClaim = key.ToUpper() == "TRANS",
                    IsIncludePending = false,
                    IsProceedExceeded = null,
                    AllowanceCode = "",
                    MapSubClaim = "",
                    MCode = ""
                };

                // The travel flags are set only while the travel-request feature is on. TRAVEL_REQ
                // also switches the process method to "default_travel".
                if (ClaimToken.EnableTravelRequest)
                {
                    if (key.ToUpper() == "TRAVEL_REQ")
                    {
                        codeEntity.IsTravelRequest = true;
                        codeEntity.ProcessMethod = "default_travel";
                    }
                    if (key.ToUpper() == "TRAVEL_EXP") codeEntity.IsTravelExpense = true;
                }

                Handler.Insert<CodeEntity>(codeEntity);

                // Process template claim form xml
                template = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + template);
                // The copy is named from TemplateFile plus ".xml". An existing file is deleted
                // first, because File.Copy without the overwrite flag throws when the target
                // already exists.
                var newTemplateFile = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + codeEntity.TemplateFile + ".xml");
                if (!File.Exists(newTemplateFile))
                {
                    File.Copy(template, newTemplateFile);
                }
                else
                {
                    File.Delete(newTemplateFile);
                    File.Copy(template, newTemplateFile);
                }

                // The fresh copy is then rewritten for this company, claim code, GST flag and
                // sub-claim flag.
                TemplateUtil.ProcessTemplateXml(newTemplateFile, SignInToken.Company, claimCode, withGst, withSubClaim);

                // Process data
                this.InsertSettingConfig(key, claimCode, withGst, withSubClaim, codeEntity.IsTransportClaim.ToBoolean());

                // Transport claims get sub claims even when the box is unchecked. The group fields
                // inserted next refer to the TRS_ sub claim codes created there.
                if (withSubClaim || codeEntity.IsTransportClaim.ToBoolean()) this.InsertSubClaim(key, claimCode, withGst, codeEntity.IsTransportClaim.ToBoolean(), codeEntity.IsTravelExpense.ToBoolean());
                if (codeEntity.IsTransportClaim.ToBoolean()) this.InsertGroupField(claimCode, withGst);
                // Travel request and travel expense codes both get the eight travel setting rows.
                if (codeEntity.IsTravelRequest.ToBoolean() || codeEntity.IsTravelExpense.ToBoolean()) this.InsertTravelSetting(claimCode);
                PopulateMailTemplate(Page, claimCode, description);
                // Request.RawUrl is passed along with the message, so the prompt carries the
                // current page address.
                MsgBox.Prompt(Page, claimCode + " is installed successfully.", PromptTypes.Information, Request.RawUrl);
            }
        }

        /// <summary>
        /// Rows are matched by claim code, the MED category and the install key, then the related
        /// data is deleted in turn. Sub claims are deleted only when the posted flag is set. For
        /// TRANS rows, RowDataBound forces that flag on. Group fields, mail templates and
        /// entitlements are queried by code and simply find nothing when none exist.
        /// </summary>
        private void Remove(string key, string claimCode, bool withSubClaim)
        {
            var codeEntity = new CodeEntity
            {
                Conditions = new[]
                {
                    new ConditionItem {Name =  "Code", Value = claimCode},
                    new ConditionItem {Name = "Category", Value = "MED"},
                    new ConditionItem {Name = "InstallKey", Value = key},
                }
            };

            Handler.Delete<CodeEntity>(codeEntity);
            this.DeleteSettingConfig(claimCode);
            if (withSubClaim) this.DeleteSubClaim(claimCode);
            this.DeleteGroupField(claimCode);
            // Travel settings are deleted for either travel key, which mirrors the condition under
            // which Install inserts them.
            if (key.ToUpper() == "TRAVEL_REQ" || key.ToUpper() == "TRAVEL_EXP") this.DeleteTravelSetting(claimCode);
            DeleteMailTemplate(claimCode);
            DeleteEntitlement(claimCode);
            MsgBox.Prompt(Page, claimCode + " is removed successfully.", PromptTypes.Information, Request.RawUrl);
        }

        /// <summary>
        /// Seeds shared defaults only where none exist: a currency with its rate detail, a mail
        /// header with two employee columns, and mail routes. Each section checks its own table, so
        /// once seeding is done, later installs add nothing here.
        /// </summary>
        private void Initialization()
        {
            var dropDown = new DropDownListManager(Credential, ClaimToken);
            DataTable currencyTable = dropDown.Get("CURRENCY").ToTable();

            // Check if not exists create default currency
            if (currencyTable.Rows.Count == 0)
            {
                var currencyEntity = new CurrencyEntity
                {
                    Code = "SGD",
                    Description = "SINGAPORE DOLLAR"
                };

                // The rate detail is inserted only when the currency insert returns a positive id.
                // It covers a very wide date range at a rate of 1.0.
                var objId = Handler.InsertReturnId<CurrencyEntity>(currencyEntity);
                if (objId > 0)
                {
                    var currencyDetailEntity = new CurrencyDetailEntity
                    {
                        CurrencyCode = currencyEntity.Code,
                        StartDate = new DateTime(1900, 01, 01),
                        EndDate = new DateTime(2100, 12, 31),
                        ExchangeRate = 1.0
                    };

                    Handler.Insert<CurrencyDetailEntity>(currencyDetailEntity);
                }
            }

            // Check if not exists create default mail header
            DataTable mailHeaderTable = Handler.Get<MailHeaderEntity>(new MailHeaderParam(), null);
            // A null table and an empty table both count as having no header yet.
            if (mailHeaderTable == null || mailHeaderTable.Rows.Count == 0)
            {
                var entity = new MailHeaderEntity
                {
                    Name = "Default",
                };
                // The returned id becomes the LinkId of both detail rows that follow.
                var objId = Handler.InsertReturnId<MailHeaderEntity>(entity);

                // Employee No
                var employeeNo = new MailHeaderDetailEntity
                {
                    LinkId = objId,
                    ColumnTable = "EMPLOYEE",
                    ColumnField = "EMP_NO",
                    ColumnDescription = "Employee No"
                };
                Handler.Insert<MailHeaderDetailEntity>(employeeNo);

                // Employee Name
                var employeeName = new MailHeaderDetailEntity
                {
                    LinkId = objId,
                    ColumnTable = "EMPLOYEE",
                    ColumnField = "EMP_NAME",
                    ColumnDescription = "Employee Name"
                };
                Handler.Insert<MailHeaderDetailEntity>(employeeName);

            }

            // Check if not exists create default mail route
            DataTable dt = Handler.Get<MailRouteEntity>(new MailRouteParam(), null);
            if (dt == null || dt.Rows.Count == 0)
            {

                // Mail route event for level 0, ie applicant
                var mailManager = new MailManager(Credential);
                // Each mail event gets one route per approval level, from 1 up to the maximum
                // level. Event key "0" gets exactly one. Example: a maximum level of 3 with events
                // "0" and "1" yields one route for "0" and three routes for "1", four rows in all.
                // A maximum of 0 gives routes only to event "0".
                int level = mailManager.GetMaxApprovalLevel();
                foreach (KeyValuePair<string, string> mailEvent in Resource.GetMailEvent)
                {
                    int _maxLevel = level;
                    if (mailEvent.Key == "0")
                        _maxLevel = 1;

                    for (int i = 0; i < _maxLevel; i++)
                    {
                        MailRouteEntity entity = new MailRouteEntity
                        {
                            Event = mailEvent.Key.ToInt(),
                            ClaimCode = "",
                            Level = i + 1,
                            Alert = true,
                            ToApplicant = true,
                            ToPrevious = true,
                            ToCurrent = true,
                            ToNext = true
                        };
                        Handler.Insert<MailRouteEntity>(entity);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the setting config.
        /// </summary>
        /// <param name="key">The Key.</param>
        /// <param name="claimCode">The claim code.</param>
        /// <param name="withGst">if set to <c>true</c> [with GST].</param>
        /// <param name="withSubClaim">if set to <c>true</c> [with sub claim].</param>
        /// <param name="isTransport">if set to <c>true</c> [is transport].</param>
        private void InsertSettingConfig(string key, string claimCode, bool withGst, bool withSubClaim, bool isTransport)
        {
            // One setting row is inserted for each pair of benefit scheme and template row,
            // skipping template rows flagged Remove. Example: 2 schemes and 10 active template
            // rows give 20 inserts. Template rows are read in SettingKey order.
            DataSet ds = XmlUtil.GetXml(WebPathUtil.ServerMapPath(WebPathUtil.TemplateSettingPath + "AddSettingTemplate.xml"));
            var dv = new DataView(ds.Tables[0]) { Sort = "SettingKey" };

            var dropDown = new DropDownListManager(Credential, ClaimToken);
            DataTable medTable = dropDown.Get("BEN").ToTable();
            if (medTable.Rows.Count > 0)
            {
                foreach (DataRow b in medTable.Rows)
                {
                    foreach (DataRowView item in dv)
                    {
                        // Template rows whose Remove column is true are never copied.
                        if (item["Remove"].ToTrim() != null && item["Remove"].ToBoolean())
                        {
                            continue;
                        }

                        var settingEntity = new SettingEntity
                        {
                            Category = "MED",
                            BenefitScheme = b["DESC"].ToTrim(),
                            ClaimCode = claimCode,
                            SettingKey = item["SETTINGKEY"].ToTrim()
                        };

                        // Each setting starts from the template's DEFAULT value.
                        var value = item["DEFAULT"].ToTrim();
                        // Update Setting By Key
                        if (item["SETTINGKEY"].ToInt() == 27)
                        {
                            switch (key.ToUpper())
                            {
                                case "PUBTRANS":
                                    if (!withSubClaim)
                                    {
                                        value = string.Format("CURRENCY1{0}+RECEIPT_AMOUNT=EMPLOYER_AMOUNT;", withGst ? "+GST_AMOUNT" : string.Empty);
                                    }
                                    break;
                                case "TRAVEL":
                                    if (!withSubClaim)
                                    {
                                        value = string.Format("FOREIGN_CURRENCY*EXCHANGE_RATE{0}=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;", withGst ? "+GST_AMOUNT" : string.Empty);
                                    }
                                    break;
                                default:
                                    // Other keys take the GST formula when GST is on and there are
                                    // no sub claims, or when GST is on for a transport claim.
                                    // Otherwise the template default stays.
                                    bool tmp = withGst && !withSubClaim;
                                    if (tmp)
                                        value = "RECEIPT_AMOUNT+GST_AMOUNT=EMPLOYER_AMOUNT;";
                                    else if (withGst.ToBoolean() && isTransport.ToBoolean())
                                        value = "RECEIPT_AMOUNT+GST_AMOUNT=EMPLOYER_AMOUNT;";
                                    break;
                            }
                            // A null or empty value is stored as an empty string.
                            if (string.IsNullOrEmpty(value)) value = string.Empty;
                        }

                        settingEntity.SettingValue = value;
                        Handler.Insert<SettingEntity>(settingEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors InsertSettingConfig with one delete per current benefit scheme, matched by
        /// scheme description. Rows written under a scheme that has since been renamed or removed
        /// are not matched.
        /// </summary>
        private void DeleteSettingConfig(string claimCode)
        {
            var dropDown = new DropDownListManager(Credential, ClaimToken);
            DataTable medTable = dropDown.Get("BEN").ToTable();
            if (medTable.Rows.Count > 0)
            {
                foreach (DataRow b in medTable.Rows)
                {
                    var settingEntity = new SettingEntity
                    {
                        Conditions = new[]
                            {
                                new ConditionItem { Name = "ClaimCode", Value = claimCode },
                                new ConditionItem { Name = "Category", Value = "MED" },
                                new ConditionItem { Name = "BenefitScheme", Value = b["DESC"].ToTrim() }
                            }
                    };
                    Handler.Delete<SettingEntity>(settingEntity);
                }
            }
        }

        /// <summary>
        /// Inserts the sub claim.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="claimCode">The claim code.</param>
        /// <param name="withGst">if set to <c>true</c> [with GST].</param>
        /// <param name="isTransport">if set to <c>true</c> [is transport].</param>
        /// <param name="isTravelExpense">if set to <c>true</c> [is travel expense].</param>
        private void InsertSubClaim(string key, string claimCode, bool withGst, bool isTransport, bool isTravelExpense)
        {
            if (isTravelExpense)
            {
                var itemEnt = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "EXP_ENT",
                    Description = "ENTERTAINMENT",
                    Formula = "FOREIGN_CURRENCY*EXCHANGE_RATE=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;"
                };

                var itemFar = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "EXP_FARE",
                    Description = "AIR/SEA FARE",
                    Formula = "FOREIGN_CURRENCY*EXCHANGE_RATE=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;"
                };

                var itemHot = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "EXP_HTL",
                    Description = "HOTEL",
                    Formula = "FOREIGN_CURRENCY*EXCHANGE_RATE=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;"
                };

                var itemMea = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "EXP_MEAL",
                    Description = "MEALS",
                    Formula = "FOREIGN_CURRENCY*EXCHANGE_RATE=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;"
                };

                var itemMob = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "EXP_MOB",
                    Description = "MOBILE PHONE",
                    Formula = "FOREIGN_CURRENCY*EXCHANGE_RATE=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;"
                };

                var itemOth = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "EXP_OTHR",
                    Description = "OTHERS",
                    Formula = "FOREIGN_CURRENCY*EXCHANGE_RATE=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;"
                };

                var itemTra = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "EXP_TRN",
                    Description = "TRANSPORT",
                    Formula = "FOREIGN_CURRENCY*EXCHANGE_RATE=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;"
                };

                var itemVis = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "EXP_VISA",
                    Description = "TRAVEL VISA",
                    Formula = "FOREIGN_CURRENCY*EXCHANGE_RATE=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;"
                };

                // These eight EXP_ codes are the ones InsertTravelSetting lists for travel
                // settings.
                Handler.Insert<CodeEntity>(itemEnt);
                Handler.Insert<CodeEntity>(itemFar);
                Handler.Insert<CodeEntity>(itemHot);
                Handler.Insert<CodeEntity>(itemMea);
                Handler.Insert<CodeEntity>(itemMob);
                Handler.Insert<CodeEntity>(itemOth);
                Handler.Insert<CodeEntity>(itemTra);
                Handler.Insert<CodeEntity>(itemVis);

            }
            else if (isTransport)
            {
                var itemStu = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "TRS_ERP",
                    Description = "ERP",
                    Formula = string.Empty,
                    ProrateMethod = "M"
                };

                // The mileage formula string is stored exactly as written.
                var itemAbsent = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "TRS_MIL",
                    Description = "MILEAGE",
                    Formula = "CAR:0-100?0.65,CAR:101-300?0.85,CAR:301-99999?0.99,MOTOR:0-200?0.30,MOTOR:201-400?0.60,MOTOR:401-99999?0.80",
                    ProrateMethod = "M"
                };

                var itemSickLeave = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "TRS_PAR",
                    Description = "PARKING",
                    Formula = string.Empty,
                    ProrateMethod = "M"
                };

                Handler.Insert<CodeEntity>(itemStu);
                Handler.Insert<CodeEntity>(itemAbsent);
                Handler.Insert<CodeEntity>(itemSickLeave);
            }
            else
            {
                // The formula follows the key. PUBTRANS and TRAVEL build the same strings as
                // setting key 27. Any other key gets the receipt-plus-GST formula when GST is on,
                // and an empty formula when it is off.
                string taxFormula;
                switch (key.ToUpper())
                {
                    case "PUBTRANS":
                        taxFormula = string.Format("CURRENCY1{0}+RECEIPT_AMOUNT=EMPLOYER_AMOUNT;", withGst ? "+GST_AMOUNT" : string.Empty);
                        break;
                    case "TRAVEL":
                        taxFormula = string.Format("FOREIGN_CURRENCY*EXCHANGE_RATE{0}=RECEIPT_AMOUNT;RECEIPT_AMOUNT=EMPLOYER_AMOUNT;", withGst ? "+GST_AMOUNT" : string.Empty);
                        break;
                    default:
                        taxFormula = withGst ? "RECEIPT_AMOUNT+GST_AMOUNT=EMPLOYER_AMOUNT;" : string.Empty;
                        break;
                }

                var itemSub = new CodeEntity
                {
                    Category = "SUB",
                    MapClaimCode = claimCode,
                    Code = "SUB_" + claimCode,
                    Description = "Sub Claim's description",
                    Formula = taxFormula
                };

                Handler.Insert<CodeEntity>(itemSub);
            }
        }

        /// <summary>
        /// Deletes every SUB row mapped to the claim code, so it covers whichever of the three
        /// InsertSubClaim branches created them.
        /// </summary>
        private void DeleteSubClaim(string claimCode)
        {
            var codeEntity = new CodeEntity
            {
                Conditions = new[]
                {
                    new ConditionItem { Name = "MapClaimCode", Value = claimCode },
                    new ConditionItem { Name = "Category", Value = "SUB" },

                }
            };
            Handler.Delete<CodeEntity>(codeEntity);
        }

        /// <summary>
        /// Creates one group per transport sub claim and links detail fields through the id
        /// returned by each insert. TRS_ERP requires RECEIPT_AMOUNT and adds an optional GST_AMOUNT
        /// when GST is on. TRS_MIL requires CURRENCY3. TRS_PAR requires RECEIPT_AMOUNT.
        /// </summary>
        private void InsertGroupField(string claimCode, bool withGst)
        {

            var itemStu = new GroupFieldEntity
            {
                ClaimCode = claimCode,
                SubClaim = "TRS_ERP",
            };
            var itemStuId = Handler.InsertReturnId<GroupFieldEntity>(itemStu);

            var itemStuDetail = new GroupFieldDetailEntity
            {
                LinkId = itemStuId,
                Field = "RECEIPT_AMOUNT",
                IsRequired = true
            };
            Handler.Insert<GroupFieldDetailEntity>(itemStuDetail);
            if (withGst)
            {
                var itemGst = new GroupFieldDetailEntity
                {
                    LinkId = itemStuId,
                    Field = "GST_AMOUNT",
                    IsRequired = false
                };
                Handler.Insert<GroupFieldDetailEntity>(itemGst);
            }

            var itemMil = new GroupFieldEntity
            {
                ClaimCode = claimCode,
                SubClaim = "TRS_MIL",
            };
            var itemMilId = Handler.InsertReturnId<GroupFieldEntity>(itemMil);
            var itemMilDetail = new GroupFieldDetailEntity
            {
                LinkId = itemMilId,
                Field = "CURRENCY3",
                IsRequired = true
            };
            Handler.Insert<GroupFieldDetailEntity>(itemMilDetail);

            var itemPar = new GroupFieldEntity
            {
                ClaimCode = claimCode,
                SubClaim = "TRS_PAR",
            };
            var itemParId = Handler.InsertReturnId<GroupFieldEntity>(itemPar);
            var itemParDetail = new GroupFieldDetailEntity
            {
                LinkId = itemParId,
                Field = "RECEIPT_AMOUNT",
                IsRequired = true
            };
            Handler.Insert<GroupFieldDetailEntity>(itemParDetail);
        }

        /// <summary>
        /// Each group found for the claim code is deleted by ID, along with its details by LinkId.
        /// Claims without groups return no rows, so nothing is deleted.
        /// </summary>
        private void DeleteGroupField(string claimCode)
        {
            var param = new GroupFieldParam
            {
                Query = {ClaimCode = claimCode}
            };
            DataTable dt = Handler.Get<GroupFieldEntity>(param, null);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    var linkId = dr["ID"].ToTrim();
                    var itemStu = new GroupFieldEntity
                    {
                        Conditions = new[]
                        {
                            new ConditionItem { Name = "Id", Value = linkId },
                        }
                    };
                    Handler.Delete<GroupFieldEntity>(itemStu);

                    var itemStuDetail = new GroupFieldDetailEntity
                    {
                        Conditions = new[]
                        {
                            new ConditionItem { Name = "LinkId", Value = linkId },
                        }
                    };
                    Handler.Delete<GroupFieldDetailEntity>(itemStuDetail);
                }
            }
        }

        /// <summary>
        /// Inserts eight travel rows in SortNo order 1 to 8. The first four, fare, hotel, meals and
        /// transport, are predefined; the rest are not. The sub-claim codes match those created in
        /// InsertSubClaim's travel-expense branch.
        /// </summary>
        private void InsertTravelSetting(string claimCode)
        {
            var travelSetting = new TravelSettingEntity
            {
                ClaimCode = claimCode,
                SubClaim = "EXP_FARE",
                SortNo = 1,
                IsPreDefined = true,
            };

            var travelSetting2 = new TravelSettingEntity
            {
                ClaimCode = claimCode,
                SubClaim = "EXP_HTL",
                SortNo = 2,
                IsPreDefined = true,
            };

            var travelSetting3 = new TravelSettingEntity
            {
                ClaimCode = claimCode,
                SubClaim = "EXP_MEAL",
                SortNo = 3,
                IsPreDefined = true,
            };

            var travelSetting4 = new TravelSettingEntity
            {
                ClaimCode = claimCode,
                SubClaim = "EXP_TRN",
                SortNo = 4,
                IsPreDefined = true,
            };

            var travelSetting5 = new TravelSettingEntity
            {
                ClaimCode = claimCode,
                SubClaim = "EXP_MOB",
                SortNo = 5,
                IsPreDefined = false,
            };

            var travelSetting6 = new TravelSettingEntity
            {
                ClaimCode = claimCode,
                SubClaim = "EXP_VISA",
                SortNo = 6,
                IsPreDefined = false,
            };

            var travelSetting7 = new TravelSettingEntity
            {
                ClaimCode = claimCode,
                SubClaim = "EXP_ENT",
                SortNo = 7,
                IsPreDefined = false,
            };

            var travelSetting8 = new TravelSettingEntity
            {
                ClaimCode = claimCode,
                SubClaim = "EXP_OTHR",
                SortNo = 8,
                IsPreDefined = false,
            };

            Handler.Insert<TravelSettingEntity>(travelSetting);
            Handler.Insert<TravelSettingEntity>(travelSetting2);
            Handler.Insert<TravelSettingEntity>(travelSetting3);
            Handler.Insert<TravelSettingEntity>(travelSetting4);
            Handler.Insert<TravelSettingEntity>(travelSetting5);
            Handler.Insert<TravelSettingEntity>(travelSetting6);
            Handler.Insert<TravelSettingEntity>(travelSetting7);
            Handler.Insert<TravelSettingEntity>(travelSetting8);
        }

        /// <summary>
        /// Deletes all travel settings for the claim code in one conditional delete.
        /// </summary>
        private void DeleteTravelSetting(string claimCode)
        {
            var entity = new TravelSettingEntity
            {
                Conditions = new[]
                {
                    new ConditionItem { Name = "ClaimCode", Value = claimCode }
                }
            };
            Handler.Delete<TravelSettingEntity>(entity);
        }

        /// <summary>
        /// Templates found for the claim code are deleted one id at a time through
        /// MailManager.DeleteTemplate, not through a Handler delete.
        /// </summary>
        private void DeleteMailTemplate(string claimCode)
        {
            var param = new MailTemplateParam
            {
                Query = {ClaimCode = claimCode}
            };
            DataTable dt = Handler.Get<MailTemplateEntity>(param, null);
            if (dt != null && dt.Rows.Count > 0)
            {
                var mailManager = new MailManager(Credential);
                foreach (int id in from DataRow dr in dt.Rows select dr["ID"].ToInt())
                {
                    mailManager.DeleteTemplate(id);
                }
            }
        }

        /// <summary>
        /// For each entitlement row of this claim code, deletes the MedTbl and MedSch rows with the
        /// same TRNNO. The deletes run only when TRNNO is present and converts to a number above 0,
        /// so rows with an empty or zero TRNNO are left alone.
        /// </summary>
        private void DeleteEntitlement(string claimCode)
        {
            var entManager = new EntitlementManager(Credential);
            var dt = entManager.Get(null, claimCode);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    var trnNo = dr["TRNNO"].ToTrim();

                    var medEntity =
                        new MedTblEntity
                        {
                            TrnNo = trnNo.ToInt(),
                            Conditions = new[] { new ConditionItem { Name = "TrnNo", Value = trnNo } }
                        };

                    var medSch = new MedSchEntity
                    {
                        TrnNo = trnNo,
                        Conditions = new[] { new ConditionItem { Name = "TrnNo", Value = trnNo } }
                    };

                    if (!string.IsNullOrEmpty(trnNo) && trnNo.ToInt() > 0)
                    {
                        Handler.Delete<MedTblEntity>(medEntity);
                        Handler.Delete<MedSchEntity>(medSch);
                    }
                }
            }
        }
        #endregion
    }
}
