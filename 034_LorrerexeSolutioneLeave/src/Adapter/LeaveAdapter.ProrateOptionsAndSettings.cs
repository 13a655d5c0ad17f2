/*
 * Holds helper methods of the leave adapter page class that read the shared ELeaveSession and
 * LoginSession values and turn them into what the pages need. These are a filtered prorate-method
 * drop-down, an SQL condition on termination date, a work-code lookup in the employee calendar, a
 * mail-template file name, a remark description from the leave code table, and filled-in config
 * and token objects. Each method stands on its own and keeps no state between calls, so they can
 * be called in any order. Lookups report failure by returning false, an empty string or the input
 * unchanged, rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;
using FlexCel;
using FlexCel.AspNet;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.Misc;
using Infragistics.WebUI.UltraWebGrid;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    /// <summary>
    /// LeaveAdapter class
    /// </summary>
    public partial class LeaveAdapter : ELeaveBasePage
    {

        #region "Drop Down List General"
        /// <summary>
        /// Item List select prorate and entitlement drop down list
        /// </summary>
        /// <param name="ddlProrateEnt" type="System.Web.UI.WebControls.DropDownList">
        /// <para> Input/Output parameter </para> 
        /// <para> prorate drop down list </para> 
        /// </param>
        /// <returns></returns>
        public bool ItemListDDLProrateEnt(ref DropDownList ddlProrateEnt)
        {
            // clear all items
            ddlProrateEnt.Items.Clear();
            // Each character position i of DDLProEntLst switches on the option with index i. A "1"
            // at that position adds it, and any other character skips it. For example, "1101" adds
            // "- Please Select -", "Service Month" and "Full Entitlement", in that order.
            // Positions past 27 match no branch and add nothing. An empty token runs the loop zero
            // times and returns true with an empty list. The list is cleared before the try, so it
            // is empty even if reading the token throws.
            try
            {
                // check select prorate/entitle option
                for (int intTypeCnt = 0; intTypeCnt < ELeaveSession.DDLProEntLst.Length; intTypeCnt++)
                {
                    // check the prorate and entitlement token if '*' all items are listed, if 1 based on index
                    if (ELeaveSession.DDLProEntLst[intTypeCnt].ToString() == "1" || ELeaveSession.DDLProEntLst == "*")
                    {
                        // Every branch also tests for "*" because a token of exactly "*" has
                        // length 1. The loop then runs once with intTypeCnt 0, every condition
                        // below is true, and all 28 options are added in index order in that
                        // single pass. Without the "*" test only the prompt entry would appear.
                        if (intTypeCnt == 0 || ELeaveSession.DDLProEntLst == "*")
                        {
                            // Index 0 is a prompt entry with an empty Value, so a selected value
                            // of "" means that no prorate method has been picked.
                            ListItem m = new ListItem();
                            m.Value = "";
                            m.Text = "- Please Select -";
                            ddlProrateEnt.Items.Add(m);
                        }
                        if (intTypeCnt == 1 || ELeaveSession.DDLProEntLst == "*")
                        {
                            // The one-character Value is what a selection posts back; the Text is
                            // only what the user sees. Changing a Value changes the code the page
                            // receives, while changing the Text does not.
                            ListItem s = new ListItem();
                            s.Value = "M";
                            s.Text = "Service Month";
                            ddlProrateEnt.Items.Add(s);
                        }
                        // Options are independent: a "1" at position 2 adds this entry even if
                        // position 1 is "0". Order in the list always follows index order, never
                        // the order of "1"s in the token.
                        if (intTypeCnt == 2 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "N";
                            s.Text = "Service Month - (Entitle in 1st month)";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 3 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "F";
                            s.Text = "Full Entitlement";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 4 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "D";
                            s.Text = "Calendar Day";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 5 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "C";
                            s.Text = "Calendar Day - (Entitle in 1st month)";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 6 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "E";
                            s.Text = "Calendar Day - Full";
                            ddlProrateEnt.Items.Add(s);
                        }
                        // Positions 7 to 10 use the codes Y, $, J and S. "$" is a symbol rather
                        // than a letter, so code that handles these values must not assume they
                        // are alphabetic.
                        if (intTypeCnt == 7 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "Y";
                            s.Text = "Service Year";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 8 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "$";
                            s.Text = "Service Year - (Entitle in 1st month)";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 9 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "J";
                            s.Text = "Service Year - Financial";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 10 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "S";
                            s.Text = "Service Year - (cut off July)";
                            ddlProrateEnt.Items.Add(s);
                        }
                        // Positions 11 to 13 are the anniversary-based entries, with codes A, B
                        // and Z.
                        if (intTypeCnt == 11 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "A";
                            s.Text = "Anniversary - Full";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 12 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "B";
                            s.Text = "Anniversary - 1st Prorate & 2nd Full";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 13 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "Z";
                            s.Text = "Anniversary";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 14 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "W";
                            s.Text = "Working Day - (Entitle in 1st month)";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 15 || ELeaveSession.DDLProEntLst == "*")
                        {
                            // Positions 15 to 27 repeat the earlier method names with a "New -"
                            // prefix. They use digit and punctuation codes ("1"–"9", "0", "-",
                            // "+", ":"), which keeps all 28 Values in the list distinct from the
                            // letter codes above.
                            ListItem s = new ListItem();
                            s.Value = "1";
                            s.Text = "New - Service Month";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 16 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "2";
                            s.Text = "New - Service Month - (Entitle in 1st month)";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 17 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "3";
                            s.Text = "New - Full Entitlement";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 18 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "4";
                            s.Text = "New - Calendar Day";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 19 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "5";
                            s.Text = "New - Calendar Day - (Entitle in 1st month)";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 20 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "6";
                            s.Text = "New - Calendar Day - Full";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 21 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "7";
                            s.Text = "New - Service Year";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 22 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "8";
                            s.Text = "New - Service Year - Financial";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 23 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "9";
                            s.Text = "New - Service Year - (cut off July)";
                            ddlProrateEnt.Items.Add(s);
                        }
                        // Code "0" at position 24 follows "9" at position 23. The digit codes do
                        // not line up with their positions in the token.
                        if (intTypeCnt == 24 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "0";
                            s.Text = "New - Anniversary - Full";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 25 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "-";
                            s.Text = "New - Anniversary - 1st Prorate & 2nd Full";
                            ddlProrateEnt.Items.Add(s);
                        }
                        if (intTypeCnt == 26 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = "+";
                            s.Text = "New - Anniversary";
                            ddlProrateEnt.Items.Add(s);
                        }
                        // Position 27 is the last one recognised. A token longer than 28
                        // characters is accepted, but its extra characters have no effect.
                        if (intTypeCnt == 27 || ELeaveSession.DDLProEntLst == "*")
                        {
                            ListItem s = new ListItem();
                            s.Value = ":";
                            s.Text = "New - Working Day - (Entitle in 1st month)";
                            ddlProrateEnt.Items.Add(s);
                        }
                    }
                }
            }
            catch
            {
                // Any exception inside the loop lands here, for example a null token making Length
                // throw. The caller gets false, and the list keeps whatever items were added
                // before the exception.
                return false;
            }
            // Returns true even when no position held "1" and the list ended up empty, so true
            // does not mean that any option is available.
            return true;
        }

        #endregion

        #region TERMINATION_DATE
        /// <summary>
        /// Get Termination Date by form
        /// </summary>
        /// <param name="sDate" type="string">
        /// <para>date</para>
        /// </param>
        /// <returns>If "default" or "" >= YYYY-MM-01 of user period or YYYY-MM-DD of sDate</returns>
        public string GetTerminationQuery(string sDate)
        {
            // A single space is the result when sDate is neither the default marker nor a value
            // that IsDateTime accepts. The caller then gets a blank fragment with no condition in
            // it.
            string strWhere = " ";
            // The default branch filters from the first day of the login period. Period is read as
            // a four-character year followed by a two-character month, so a Period of the form
            // yyyyMM becomes 'yyyy-MM-01'. A Period shorter than six characters makes Substring
            // throw ArgumentOutOfRangeException, which is not caught here. In both branches a row
            // with a null TERMINATION_DATE always passes.
            if (sDate == "default" || sDate == "")
                strWhere = " (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') ";
            else if (Lorrerex.DataUtil.Misc.IsDateTime(sDate))
                strWhere = " (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sDate + "') ";
            // In the explicit-date branch sDate is placed between the quotes exactly as given, not
            // reformatted. The database therefore compares against the caller's own text form of
            // the date.
            return strWhere;
        }
        #endregion

        #region Work Code
        /// <summary>
        /// Get Record from Employee Calendar Table
        /// </summary>
        /// <param name="DbConn" type="Lorrerex.DbUtil.DbConnect">
        /// <para> Input parameter </para>
        /// <para> Database connection </para>
        /// </param>
        /// <param name="empNo" type="string">
        /// <para> Input parameter </para>
        /// <para> employee number </para>
        /// </param>
        /// <param name="date" type="DateTime">
        /// <para> Input parameter </para>
        /// <para> date </para>
        /// </param>
        /// <returns>empCalendar row work code</returns>
        public string GetWorkCode(ref DbConnect DbConn, string empNo, DateTime date)
        {
            // A fresh table is filled on every call, so nothing is cached between lookups.
            DataTable empCalendar = new DataTable();
            // The date is passed as yyyy-MM-dd text, and the time of day is dropped. If
            // OpenTableEmpCld reports failure, the method returns "" at once.
            if (!OpenTableEmpCld(ref DbConn, empNo, date.ToString("yyyy-MM-dd"), ref empCalendar, 1)) return "";
            // Only the first returned row is read, and its WORKCODE is trimmed. "" comes back on a
            // failed open, when there are no rows, or when the code itself is blank, so callers
            // cannot tell these cases apart.
            return (empCalendar.Rows.Count > 0 ? empCalendar.Rows[0]["WORKCODE"].ToStringTrim() : "");
        }
        #endregion

        #region File Mail Template
        /// <summary>
        /// Get file mail template
        /// </summary>
        /// <param name="sCat">Category</param>
        /// <param name="sIndex">Index</param>
        /// <returns>file mail template</returns>
        public string GetFileMailTemplate(string sCat, string sIndex)
        {
            // Only the category "LeaveMail" is recognised, compared with ==, which is exact and
            // case-sensitive. Any other category, including "leavemail", falls through to "".
            if (sCat == "LeaveMail")
            {
                // An empty index selects the base template LeaveMail.html. Indexes "1" to "19" map
                // to a three-digit, zero-padded suffix: "7" gives "LeaveMail007.html" and "19"
                // gives "LeaveMail019.html". Matching is on the exact string, so "07", " 7" or
                // "20" return "".
                if (sIndex == "")
                    return "LeaveMail.html";
                else if (sIndex == "1")
                    return "LeaveMail001.html";
                else if (sIndex == "2")
                    return "LeaveMail002.html";
                else if (sIndex == "3")
                    return "LeaveMail003.html";
                else if (sIndex == "4")
                    return "LeaveMail004.html";
                else if (sIndex == "5")
                    return "LeaveMail005.html";
                else if (sIndex == "6")
                    return "LeaveMail006.html";
                else if (sIndex == "7")
                    return "LeaveMail007.html";
                else if (sIndex == "8")
                    return "LeaveMail008.html";
                else if (sIndex == "9")
                    return "LeaveMail009.html";
                else if (sIndex == "10")
                    return "LeaveMail010.html";
                else if (sIndex == "11")
                    return "LeaveMail011.html";
                else if (sIndex == "12")
                    return "LeaveMail012.html";
                else if (sIndex == "13")
                    return "LeaveMail013.html";
                else if (sIndex == "14")
                    return "LeaveMail014.html";
                else if (sIndex == "15")
                    return "LeaveMail015.html";
                else if (sIndex == "16")
                    return "LeaveMail016.html";
                else if (sIndex == "17")
                    return "LeaveMail017.html";
                else if (sIndex == "18")
                    return "LeaveMail018.html";
                else if (sIndex == "19")
                    return "LeaveMail019.html";
            }
            // An empty string is the result for every unmatched category or index, so callers must
            // treat "" as no template found.
            return "";
        }
        #endregion

        #region Remark Option Description
        /// <summary>
        /// Get remark option description
        /// </summary>
        /// <param name="text">remark option message</param>
        /// <returns>remark option description</returns>
        public string GetRemarkOptionDescription(string text)
        {
            // for empty remark
            if (!string.IsNullOrEmpty(text))
            {
                // Builds a query against the leave code table in category "ROP", matching ApyMsg
                // to the remark text and asking for the Description field.
                LvCodeAdapter.Parameter parameter = new LvCodeAdapter.Parameter();
                parameter.Query.Category = "ROP";
                parameter.Query.ApyMsg = text;
                parameter.Field = LvCodeAdapter.Field.Description;

                // A new table and adapter are created on every call. Nothing is cached, so
                // repeated calls with the same text query again.
                DataTable result = new DataTable();
                LvCodeAdapter lvCodeAdapter = new LvCodeAdapter();
                // If Open fails, the original text is returned as the fallback description. If
                // rows come back, the first row's DESC is returned trimmed. If the query succeeds
                // with no rows, control falls through and the text is returned unchanged.
                if (!lvCodeAdapter.Open(ref result, parameter)) return text;
                else if (result.Rows.Count > 0) return result.Rows[0]["DESC"].ToStringTrim();
            }
            // Null or empty input skips the lookup and is returned as is, so null stays null.
            // Every other path that finds no description also ends here with the caller's own
            // text.
            return text;
        }
        #endregion

        /// <summary>
        /// Get config item
        /// </summary>
        /// <param name="itmConfig">config item</param>
        public void GetConfigItem(ref ConfigItem itmConfig)
        {
            // Each of the nine app settings is copied only when it is present and non-empty. A
            // missing key leaves the field's existing value in itmConfig, so defaults the caller
            // set beforehand survive. A value of only spaces passes this check but is stored as ""
            // after Trim.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AdvDBRoot"]))
                itmConfig.AdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AdvServerMode"]))
                itmConfig.AdvServerMode = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

            // The settings are independent: each test reads one key and writes one field, so their
            // order does not matter and one blank setting does not affect the others.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ConnectionType"]))
                itmConfig.ConnectionType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["DebugFilePath"]))
                itmConfig.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString().Trim();

            // Values are stored as trimmed strings with no parsing or validation, so a malformed
            // setting is passed on unchanged for later code to interpret.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ExcludeCompany"]))
                itmConfig.ExcludeCompany = ConfigurationManager.AppSettings["ExcludeCompany"].ToString().Trim();

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["PromptDebugInfo"]))
                itmConfig.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString().Trim();

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SqlDatabase"]))
                itmConfig.SqlDatabase = ConfigurationManager.AppSettings["SqlDatabase"].ToString().Trim();

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                itmConfig.SettingCompany = ConfigurationManager.AppSettings["SettingCompany"].ToString().Trim();
            
            // Each key is read twice, once for the test and once for the copy. The app setting
            // name and the target field name match one to one.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ADSignOn"]))
                itmConfig.ADSignOn = ConfigurationManager.AppSettings["ADSignOn"].ToString().Trim();
        }

        /// <summary>
        /// Get token item
        /// </summary>
        /// <param name="itmToken">token item</param>
        public void GetTokenItem(ref TokenItem itmToken)
        {   
            // Copies session values one by one into the token at the time of the call. Apart from
            // the defaults noted below, no value is checked or converted.
            itmToken.AcceptText         = ELeaveSession.AcceptText;
            itmToken.AdmAppBehalf       = ELeaveSession.AdmAppBehalf;
            itmToken.AdmApprEMail       = ELeaveSession.AdmApprEMail;
            itmToken.AdmEMail           = ELeaveSession.AdmEMail;
            itmToken.AdvCheckAppr       = ELeaveSession.AdvCheckAppr;
            itmToken.AdvCheckSupCncl    = ELeaveSession.AdvCheckSupCncl;
            itmToken.AdvEntLv           = ELeaveSession.AdvEntLv;
            itmToken.AdvMapField        = ELeaveSession.AdvMapField;
            itmToken.AdvMapValue        = ELeaveSession.AdvMapValue;
            itmToken.AlertPendDay       = ELeaveSession.AlertPendDay;
            itmToken.AliasSurname       = ELeaveSession.AliasSurname;
            itmToken.AllIsEntry         = ELeaveSession.AllIsEntry;
            itmToken.ApplyDateEnt       = ELeaveSession.ApplyDateEnt;
            itmToken.ApprLieuPrior      = ELeaveSession.ApprLieuPrior;
            itmToken.AttachInfo         = ELeaveSession.AttachInfo;
            itmToken.AttachSize         = ELeaveSession.AttachSize;
            itmToken.BatchAlert         = ELeaveSession.BatchAlert;
            itmToken.CalPendColor       = ELeaveSession.CalPendColor;
            itmToken.CalShowName        = ELeaveSession.CalShowName;
            itmToken.CalShowOff         = ELeaveSession.CalShowOff;
            itmToken.CalShowRef         = ELeaveSession.CalShowRef;
            itmToken.CalShowTime        = ELeaveSession.CalShowTime;
            itmToken.CalYearLv          = ELeaveSession.CalYearLv;
            itmToken.Cancel1stLvl       = ELeaveSession.Cancel1stLvl;
            itmToken.CancelPreAppr      = ELeaveSession.CancelPreAppr;
            itmToken.CancelUpdSup       = ELeaveSession.CancelUpdSup;
            // A blank CatMapField falls back to "CATEGORY_CODE". Only an exact "" is replaced, so
            // a null value is kept as null.
            itmToken.CatMapField        = ELeaveSession.CatMapField;            if (itmToken.CatMapField == "")    itmToken.CatMapField = "CATEGORY_CODE";
            itmToken.CcLastAppr         = ELeaveSession.CcLastAppr;
            // CcSetupRole is not read from the session; it is always set to "", which overwrites
            // any value itmToken held before the call.
            itmToken.CcSetupRole        = "";
            itmToken.CDOfficer          = ELeaveSession.CDOfficer;
            itmToken.CDOWrtSup1         = ELeaveSession.CDOWrtSup1;
            itmToken.ChckCancelLv       = ELeaveSession.ChckCancelLv;
            itmToken.ChkCDOAvail        = ELeaveSession.ChkCDOAvail;
            itmToken.ChkNextEnt         = ELeaveSession.ChkNextEnt;
            itmToken.ChkPreEnt          = ELeaveSession.ChkPreEnt;
            itmToken.ChildAgeMeth       = ELeaveSession.ChildAgeMeth;
            itmToken.ChildKeyField      = ELeaveSession.ChildKeyField;
            itmToken.ChildMaxDayLv      = ELeaveSession.ChildMaxDayLv;
            itmToken.ChildYear          = ELeaveSession.ChildYear;
            itmToken.ChildYear2         = ELeaveSession.ChildYear2;
            itmToken.ClearOILEnt        = ELeaveSession.ClearOILEnt;
            itmToken.COCalDept          = ELeaveSession.COCalDept;
            itmToken.COGrouping         = ELeaveSession.COGrouping;
            itmToken.CutOffCnclLv       = ELeaveSession.CutOffCnclLv;
            itmToken.DecYtd             = ELeaveSession.DecYtd;
            itmToken.DecYtdMail         = ELeaveSession.DecYtdMail;
            itmToken.DiffYearMsg        = ELeaveSession.DiffYearMsg;
            itmToken.DirectAppr         = ELeaveSession.DirectAppr;
            itmToken.DisableEmail       = ELeaveSession.DisableEmail;
            itmToken.EasyApprSetup      = ELeaveSession.EasyApprSetup;
            itmToken.EcalDefFilter      = ELeaveSession.EcalDefFilter;
            // A blank ECalDeptField falls back to "DEPARTMENT_CODE", by the same exact-"" rule as
            // CatMapField.
            itmToken.ECalDeptField      = ELeaveSession.ECalDeptField;          if (itmToken.ECalDeptField == "")  itmToken.ECalDeptField = "DEPARTMENT_CODE";
            itmToken.EcalFilter         = ELeaveSession.EcalFilter;
            itmToken.ECalShowAll        = ELeaveSession.ECalShowAll;
            itmToken.EntpGrp1Field      = ELeaveSession.EntpGrp1Field;
            itmToken.EntpGrp2Field      = ELeaveSession.EntpGrp2Field;
            itmToken.FinalText          = ELeaveSession.FinalText;
            itmToken.HidCalCount        = ELeaveSession.HidCalCount;
            itmToken.HidCalPopUp        = ELeaveSession.HidCalPopUp;
            itmToken.HidECalLv          = ELeaveSession.HidECalLv;
            itmToken.HospLimit          = ELeaveSession.HospLimit;
            itmToken.HospLv             = ELeaveSession.HospLv;
            itmToken.HospSick           = ELeaveSession.HospSick;
            itmToken.HREmail            = ELeaveSession.HREmail;
            itmToken.HREmpNo            = ELeaveSession.HREmpNo;
            itmToken.LastApprField      = ELeaveSession.LastApprField;
            itmToken.LastApprValue      = ELeaveSession.LastApprValue;
            itmToken.LblEntInfo         = ELeaveSession.LblEntInfo;
            itmToken.LeaveLog           = ELeaveSession.LeaveLog;
            itmToken.LeaveMethod        = ELeaveSession.LeaveMethod;
            itmToken.LinkERoster        = ELeaveSession.LinkERoster;
            itmToken.LvAppr             = ELeaveSession.LvAppr;
            itmToken.LvCodeAppr         = ELeaveSession.LvCodeAppr;
            itmToken.LvGrpApp           = ELeaveSession.LvGrpApp;
            itmToken.LvGrpAppField      = ELeaveSession.LvGrpAppField;
            itmToken.LvGrpAppKey        = ELeaveSession.LvGrpAppKey;
            itmToken.LvGrpAppQuery      = ELeaveSession.LvGrpAppQuery;
            itmToken.LvGrpAppQuery2     = ELeaveSession.LvGrpAppQuery2;
            itmToken.LvGrpSup           = ELeaveSession.LvGrpSup;
            itmToken.LvSortEmpNo        = ELeaveSession.LvSortEmpNo;
            itmToken.MailByAdm          = ELeaveSession.MailByAdm;
            itmToken.MailOnLvCncl       = ELeaveSession.MailOnLvCncl;
            itmToken.MaxHrPerDay        = ELeaveSession.MaxHrPerDay;
            itmToken.NonStandIn         = ELeaveSession.NonStandIn;
            itmToken.NoSelfStin         = ELeaveSession.NoSelfStin;
            itmToken.NoStinAmPm         = ELeaveSession.NoStinAmPm;
            itmToken.OneLvlCal          = ELeaveSession.OneLvlCal;
            itmToken.OILAdvCheck        = ELeaveSession.OILAdvCheck;
            itmToken.OILLvCode          = ELeaveSession.OILLvCode;
            itmToken.OILStartYear       = ELeaveSession.OILStartYear;
            itmToken.OILEffective       = ELeaveSession.OILEffective;
            itmToken.PendingText        = ELeaveSession.PendingText;
            itmToken.PeriodEnt          = ELeaveSession.PeriodEnt;
            itmToken.PeriodEntScheme    = ELeaveSession.PeriodEntScheme;
            itmToken.PHFullHalf         = ELeaveSession.PHFullHalf;
            itmToken.ProbSickHosp       = ELeaveSession.ProbSickHosp;
            itmToken.PromoteMeth        = ELeaveSession.PromoteMeth;
            itmToken.RecommendText      = ELeaveSession.RecommendText;
            itmToken.ReplyToEntry       = ELeaveSession.ReplyToEntry;
            itmToken.RODayExpire        = ELeaveSession.RODayExpire;
            itmToken.ROLvCode           = ELeaveSession.ROLvCode;
            itmToken.SaAppBehalf        = ELeaveSession.SaAppBehalf;
            itmToken.SaAutoAppr         = ELeaveSession.SaAutoAppr;
            // A blank SectAppLvFld falls back to "SECTION_CODE".
            itmToken.SectAppLvFld       = ELeaveSession.SectAppLvFld;             if (itmToken.SectAppLvFld == "")    itmToken.SectAppLvFld = "SECTION_CODE";
            itmToken.SelfDefSup         = ELeaveSession.SelfDefSup;
            itmToken.SetEntpLvl         = ELeaveSession.SetEntpLvl;
            itmToken.ShowOilMailBal     = ELeaveSession.ShowOilMailBal;
            itmToken.SickLv             = ELeaveSession.SickLv;
            itmToken.StinBy             = ELeaveSession.StinBy;
            itmToken.StinLvlCal         = ELeaveSession.StinLvlCal;
            itmToken.StoreLvTrxBak      = ELeaveSession.StoreLvTrxBak;
            itmToken.SupAppBehalf       = ELeaveSession.SupAppBehalf;
            itmToken.TravelSubSql       = ELeaveSession.TravelSubSql;
            itmToken.UndelAutoLv        = ELeaveSession.UndelAutoLv;
            itmToken.UnionSupCal        = ELeaveSession.UnionSupCal;
            itmToken.UseEffAnnu         = ELeaveSession.UseEffAnnu;
            itmToken.VerifyText         = ELeaveSession.VerifyText;
            itmToken.ViewApprLv         = ELeaveSession.ViewApprLv;
            itmToken.ViewApprLvQuery    = ELeaveSession.ViewApprLvQuery;
            itmToken.ViewLvByName       = ELeaveSession.ViewLvByName;
            itmToken.WithdrawAppr       = ELeaveSession.WithdrawAppr;
            itmToken.WithdrawLevel      = ELeaveSession.WithdrawLevel;
            itmToken.DefineQuery        = ELeaveSession.DefineQuery;
            itmToken.AccessCompany      = ELeaveSession.AccessCompany;
            // Some source and target names differ in spelling: UserACQuery goes to UserAcQuery,
            // EmpCostCentre to EmpCostCenter, and SMTPServer to SmtpServer. A search for one name
            // will not find the other.
            itmToken.UserAcQuery        = ELeaveSession.UserACQuery;
            // From here on every value comes from LoginSession rather than ELeaveSession.
            itmToken.Company            = LoginSession.Company;
            itmToken.CrossDatabase      = LoginSession.CrossDatabase;
            itmToken.DeptMapField       = LoginSession.DeptMapField;
            itmToken.DeptMapKey         = LoginSession.DeptMapKey;
            // Field and key are replaced as a pair. If either is blank, both become
            // "DEPARTMENT_CODE" and "DEP". For example, a field of "DIVISION_CODE" with an empty
            // key is reset to the department pair, so a field is never left with a key taken from
            // a different setting.
            if (itmToken.DeptMapField == "" || itmToken.DeptMapKey == "")
            {
                itmToken.DeptMapField = "DEPARTMENT_CODE";
                itmToken.DeptMapKey = "DEP";
            }
            itmToken.Domain             = LoginSession.Domain;
            itmToken.Domain2            = LoginSession.Domain2;
            // The login user's own department, division, section and cost centre are copied under
            // shorter token names, for example EmpDepartment to EmpDept.
            itmToken.EmpDept            = LoginSession.EmpDepartment;
            itmToken.EmpDiv             = LoginSession.EmpDivision;
            itmToken.EmpSect            = LoginSession.EmpSection;
            itmToken.EmpCostCenter      = LoginSession.EmpCostCentre;
            itmToken.ELeaveAccess       = LoginSession.ELeaveAccess;
            itmToken.EmpNo              = LoginSession.EmpNo;
            itmToken.EmpSupGrp          = LoginSession.EmpSupGrp;
            itmToken.Enterprise         = LoginSession.Enterprise;
            itmToken.IndirectView       = LoginSession.IndirectView;
            itmToken.IsAssignSup        = LoginSession.IsAssignSup;
            itmToken.IsCoverDutyOfficer = LoginSession.IsCoverDutyOfficer;
            itmToken.IsEntry            = LoginSession.IsEntry;
            itmToken.IsEntryQuery       = LoginSession.IsEntryQuery;
            itmToken.IsProfileAdmin     = LoginSession.IsProfileAdmin;
            itmToken.IsSA               = LoginSession.IsSA;
            itmToken.Month              = LoginSession.Month;
            // Period is the same value that GetTerminationQuery splits into year and month. Month,
            // Period and Year are copied separately, with no check that they agree.
            itmToken.Period             = LoginSession.Period;
            itmToken.RijndaelPwdEncrypt = LoginSession.RijndaelPwdEncrypt;
            itmToken.SmtpServer         = LoginSession.SMTPServer;
            itmToken.Year               = LoginSession.Year;
        }
    }
}
