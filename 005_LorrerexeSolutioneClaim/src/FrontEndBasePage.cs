using System;
using System.Linq;
using System.Text;
using System.Web;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using System.Web.UI;
using System.Data;
using System.IO;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// front end base page includes search page, to browse page, tab page, reporting, module admin
    /// </summary>
    public class FrontEndBasePage : BasePage
    {
        private ObjectStateFormatter _formatter = new System.Web.UI.ObjectStateFormatter();

        protected override object LoadPageStateFromPersistenceMedium()
        {

            LosFormatter formatter = new LosFormatter(true, ViewStateUserKey);

            this.PageStatePersister.Load();
            byte[] bytes = Convert.FromBase64String(this.PageStatePersister.ViewState.ToString());

            //decompress
            bytes = CompressViewState.Decompress(bytes);

            //Deserialize
            return formatter.Deserialize(Convert.ToBase64String(bytes));
        }

        protected override void SavePageStateToPersistenceMedium(object viewStateIn)
        {
            LosFormatter formatter = new LosFormatter(true, ViewStateUserKey);
            StringWriter writer = new StringWriter();

            formatter.Serialize(writer, viewStateIn);

            //compress
            string s = Convert.ToBase64String(CompressViewState.Compress(Convert.FromBase64String(writer.ToString())));
            this.PageStatePersister.ViewState = s;
            this.PageStatePersister.Save();
        }

        protected override void OnPreRender(EventArgs e)
        {
            // replace and trim down special chars for log file only
            ucPageNavigation ucPageNav = Page.FindControl("ucPageNavigation1") as ucPageNavigation;

            if (ucPageNav != null)
                LoginSession.Page = ucPageNav.PageName.Replace("<span class='div_left'>", "").Replace("</span>", "");

            // for work flow maintenance(SETUP SLIPS) screens only.
            if (Request.PhysicalPath.IndexOf("Admin") != -1)
                base.OnPreRender(e);

            if (!Page.ClientScript.IsClientScriptBlockRegistered("CheckTimeControl"))
            {
                //NOTE: cannot use infra's InvalidValueErrorMessage because if there is no value we need date validation to return false;
                //           the target inside javascript i.e. can either be
                //           <input type="hidden" id="ctl00$ContentsPlaceHolder$ctl15_input" name="ctl00$ContentsPlaceHolder$ctl15_input" value="0:00" class="ig_edInputField" autocomplete="off">
                //           or   <input type="image" name="ctl00$ContentsPlaceHolder$ctl15$btnSpin" id="ctl00_ContentsPlaceHolder_ctl15_btnSpin" src="/claim/WebResources/eClaim_win/eclaim_win/ig_edit_default_3.png" alt="spin up/down" onkeydown="return igedit_onKeyDown('ctl00$ContentsPlaceHolder$ctl15_input', '', '', false, false, '', true, 0, '', '', false, false, event);" onpaste="return igedit_textPaste('ctl00$ContentsPlaceHolder$ctl15_input', '', '', false, false, '', true, 0, '', '', false, false, event);" autocomplete="off">
                //          so we need to account the both case in the function below
                string strtb = WebHelper.TimeControlScript();
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CheckTimeControl",
                                                        "<script language=javascript>\n"
                                                        + strtb
                                                        + "\n</script>");
            }

            // [ string manipulation to obtain travel exp setting ]
            if (EClaimSession.EnabledTravelReqClaim)
            {
                if (string.IsNullOrEmpty(EClaimSession.TravelExpCode))
                {
                    OpenDB();
                    DataView dvTravelExpSetting = new DataView(GetTravelSetting("VsTravelSetting")) { RowFilter = "IS_REQUEST_EXP_FORM = 1" };
                    if (dvTravelExpSetting.Count > 0)
                    {
                        string sTravelExpCode = dvTravelExpSetting[0].Row["CODE"].ToString().Trim();
                        string sTravelExpTemplateFileName = dvTravelExpSetting[0].Row["TEMPLATE_FILE"].ToString().Trim();

                        EClaimSession.TravelExpCode = sTravelExpCode;
                        EClaimSession.TravelExpTemplateFileName = sTravelExpTemplateFileName;
                    }
                    CloseDB();
                }

                eClaimContext.Current["VsTravelExpCode"] = EClaimSession.TravelExpCode;
                eClaimContext.Current["VsTravelExpTemplateFile"] = EClaimSession.TravelExpTemplateFileName;
            }

            string strPageBase = Page.GetType().BaseType.FullName;

            // currency conversion
            // note: conversion base is on medical date. so picking the exchange rate will be base on this only
            //      can either won't do the recalculation upon changing the currency if this really happens.

            // cannot register on Page.Init, because will done before control rendering. rendering results into disable of infra edit box
            // so the function is registered on Page PreRender 
            if (strPageBase.Contains("TravelRequestInput") || strPageBase.Contains("TravelExpInput"))
            {
                if (!Page.ClientScript.IsClientScriptBlockRegistered("ExgRateControl"))
                {
                    string strControl = @"
                       function CurrencyOnChangeValue(sender) {
                            var id = $(sender).attr('id');
                            var sId = id.replace('ddlCURRENCY_CODE','');
                            var vMedDate = $('#wdcMEDICAL_DATE' + sId + '_input').val();

                           PageMethods.CheckCurrencyCode(sender.value, sId, vMedDate, CurrencyCode_CallBack, CallFailed);
                       }

                    function SetMedicalDateEvent(sender) {
                        var id = sender.id + '_input';

                        $('#' + id).blur(function(e){
                            MedicalDateOnChange(this);
                        });
                    }

                    function MedicalDateOnChange(sender){
                        var id = sender.id;
                        var sId = id.replace('wdcMEDICAL_DATE', '').replace('_input', '');
                        var sCurrency = $('#ddlCURRENCY_CODE' + sId).val();

                        if(sId != null && sId != '' && sCurrency != null && sCurrency != '')
                            PageMethods.CheckCurrencyCode(sCurrency, sId, sender.value, CurrencyCode_CallBack, CallFailed);
                    }

                    function CurrencyCode_CallBack(response) {
                        if (response) {
                            var results = response.split('@');

                            if (results != null) {
                                var varControl = igedit_getById(results[0].toString());

                                if (varControl != null) {
                                    var num = parseFloat(results[1]);
                                    var dValue = num.toFixed(" + (EClaimSession.ExgRateDecimalPoint > 0 ? EClaimSession.ExgRateDecimalPoint : 7) + @");
                                    varControl.setValue(dValue);
                                }
                            }
                        }
                    }
                 ";
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ExgRateControl",
                                                            "<script language=javascript>\n"
                                                            + strControl
                                                            + "\n</script>");
                }
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// Change pending transaction from white to yellow, rejected transaction to red
        /// pending with finalized approve = 0 , pending with partial approve < 0
        /// </summary>
        /// <param name="gv"></param>
        protected void ChangeRowStatus(GridView gv)
        {
            if (gv.Rows.Count > 0)
            {
                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    string sTranStatus = gv.DataKeys[i].Values[0].ToString().Trim().ToUpper();
                    string sFinalApprove = gv.DataKeys[i].Values[1].ToString().Trim();
                    if (sTranStatus.EqualsIgnoreCase("TRUE"))
                    {
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName("#FFF380");
                    }
                    else if (sTranStatus.EqualsIgnoreCase("FALSE"))
                    {
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName("#F778A1");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(sFinalApprove))
                            gv.Rows[i].BackColor = Convert.ToInt16(sFinalApprove) > 0 ? System.Drawing.Color.FromName("#FFF") : System.Drawing.Color.FromName("#CCFB5D");
                    }
                }
            }
        }

        protected DataTable GetTravelSetting(string sViewStateName)
        {
            if (this.ViewState[sViewStateName] != null)
            {
                return (DataTable)this.ViewState[sViewStateName];
            }
            else
            {
                ClmTravelRequestAdapter objTravelReq = new ClmTravelRequestAdapter();

                if (!objTravelReq.OpenSetting(ref DbConn, "dtSetting"))
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }

                //---set show hide pane
                this.ViewState.Add(sViewStateName, DbConn.dbDataSet.Tables["dtSetting"]);
                return DbConn.dbDataSet.Tables["dtSetting"];
            }
        }

        /// <summary>
        /// to re-order the row indexing to re-order as its original binding with CSS
        /// </summary>
        /// <param name="dtExpSetting"></param>
        protected DataTable GetOriginExpSettingTable(string vsTravelExpSetting)
        {
            if (this.ViewState[vsTravelExpSetting] != null)
            {
                return new DataView((DataTable)this.ViewState[vsTravelExpSetting]) { Sort = "ORDERING,EXPENSES_CODE,ID" }.ToTable();
            }

            return null;
        }

        /// <summary>
        /// to re-order the row indexing to re-order as its original binding with CSS
        /// </summary>
        /// <param name="dtExpSetting"></param>
        protected DataTable GetExpSettingTable(string vsTravelExpSetting)
        {
            if (this.ViewState[vsTravelExpSetting] != null)
            {
                var orderDataView = new DataView((DataTable)this.ViewState[vsTravelExpSetting]);
                orderDataView.RowFilter = "PREDEFINED = true";/*only return pre-defined !*/
                orderDataView.Sort = "ORDERING,EXPENSES_CODE,ID";//expenses code beneficial when count > 10;sequence by sorting
                this.ViewState[vsTravelExpSetting] = orderDataView.ToTable();

                return (DataTable)this.ViewState[vsTravelExpSetting];
            }

            return null;
        }

        //returns IS_APPROVAL_COMMENT, IS_ALLOW_CANCEL_FORM  to handle the cancellation requestfrom employee to boss
        public string GetSettingValue(string sViewStateName, string sFieldName, string sTravelType)
        {
            if (this.ViewState[sViewStateName] != null)
            {
                var dvSetting = ((DataTable)this.ViewState[sViewStateName]).DefaultView;
                dvSetting.RowFilter = sTravelType == "IsTravelRequest" ? "IS_REQUEST_FORM = 1" : "IS_REQUEST_EXP_FORM = 1"; ;
                if (dvSetting.Count > 0)
                {
                    return dvSetting[0][sFieldName].ToString().Trim();
                }
            }

            return string.Empty;
        }

        // remarks : because dgTRAVEL_EXP_SETTING FindControl
        // To prevent begin rendered error as this ID on current form only !
        public string GetTravelCode()
        {
            if (DbConn.dbConn == null)
                OpenDB();

            DataTable dt = GetTravelSetting("VsTemp");

            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["CODE"].ToString().Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// to store em's travel self input columns into html cache
        /// </summary>
        /// <param name="vsName"></param>
        /// <param name="sCategory"></param>
        public void StoreTravelExpSettingsIntoViewState(string vsName, string sCategory)
        {
            ClmTravelExpSettingAdapter adptTravelExp = new ClmTravelExpSettingAdapter();
            ClmTravelExpSettingAdapter.Parameter pTravelExp = new ClmTravelExpSettingAdapter.Parameter();
            pTravelExp.Query.Category = sCategory;

            if (!adptTravelExp.Open(ref DbConn, "dtTravelExp", pTravelExp))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dtTravelExp = DbConn.dbDataSet.Tables["dtTravelExp"];
            //---store Org Travel Exp indexing for rendered control with css feature
            this.ViewState.Add(vsName, dtTravelExp);
        }

        /// <summary>
        /// to get travel setting
        /// </summary>
        /// <returns></returns>
        public DataTable GetTravelExpSetting()
        {
            ClmTravelExpSettingAdapter adptTravelExp = new ClmTravelExpSettingAdapter();
            ClmTravelExpSettingAdapter.Parameter pTravelExp = new ClmTravelExpSettingAdapter.Parameter();

            if (!adptTravelExp.Open(ref DbConn, "dtSetting", pTravelExp))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            return DbConn.dbDataSet.Tables["dtSetting"];
        }

        /// <summary>
        /// stmt date / date range drop down list init generation for now and 1 year before
        /// </summary>
        public void FillFilterDdl(DropDownList ddlPeriod, DropDownList ddlStatus, DropDownList ddlMonth)
        {
            var yearNum = LoginSession.LoginDate.ToDateTime().Year;
            //year
            ddlPeriod.Items.Add((yearNum - 1).ToString());
            ddlPeriod.Items.Add(yearNum.ToString());
            ddlPeriod.SelectedValue = yearNum.ToString();

            // status
            ddlStatus.Items.Add(new ListItem("- ALL -", ""));
            ddlStatus.Items.Add(new ListItem("Approved", "true"));   //Approved (Final with Partial & Full Approved) 
            ddlStatus.Items.Add(new ListItem("Draft", "0"));   //Draft  (Amend or Re-submit..)
            ddlStatus.Items.Add(new ListItem("Pending", ">0"));   // Pending 
            ddlStatus.Items.Add(new ListItem("Rejected", "false"));   //  Rejected (Final with Rejected)

            // month
            ddlMonth.Items.Add(new ListItem("", ""));
            for (var i = 1; i <= 12; i++)
            {
                var dMonthOfYear = new DateTime(ddlPeriod.SelectedValue.ToInt(), i, 1);
                ddlMonth.Items.Add(new ListItem(dMonthOfYear.ToString("MMM"), i.ToString()));
            }
        }

        /// <summary>
        /// show msg on script manager to serve ajax calls
        /// </summary>
        /// <param name="sMsg"></param>
        /// <param name="bUnBlockUi"></param>
        /// <param name="sRedirectPage"></param>
        public void ScriptMgrMsgPrompt(string sMsg, bool bUnBlockUi, string sRedirectPage)
        {
            //RegisterStartupScript will be only called once in the duration of a post back event
            //so it can be used again if there is any other alert to be generated after an event
            //and on the same page
            //this is a must if there is more then one alert messages to be popup.

            StringBuilder sb = new StringBuilder();
            sb.Append("<script language='javascript'>");
            sb.Append("window.alert('" + HttpUtility.JavaScriptStringEncode(sMsg) + "');");

            if (bUnBlockUi)
                sb.Append("$.unblockUI();");

            if (!string.IsNullOrEmpty(sRedirectPage))
                sb.Append("window.location = '" + HttpUtility.JavaScriptStringEncode(sRedirectPage) + "';");

            sb.Append("</script>");

            //on multiple use should be nested if else control to bypass use of register script manager issue
            ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "MsgBox", sb.ToString(), false);
        }

        //to check whether current user is an entry officer
        public DataTable GetEntryOfficerList(ref DbConnect dbConn, string sEmpNo)
        {
            return new EntryofficerAdapter().GetEntryOfficer(ref dbConn, sEmpNo, LoginSession.LoginDate.ToDateTime(),
                                                                   "TERMINATION_DATE");
        }

        //to check whether the signed-in user's lists show an employee's claims: his own, the eClaim administrator's, his entry officer's
        public static bool IsListedEmp(ref DbConnect dbConn, string sEmpNo)
        {
            if (sEmpNo.Trim().EqualsIgnoreCase(LoginSession.EmpNo) || LoginSession.EmpNo.EqualsIgnoreCase("ADMIN") || EClaimSession.IsAdminUser
                || new SecurityRole().IsAdministrator(LoginSession.IsProfileAdminOfeClaim))
                return true;
            DataTable dtEntryEmp = new EntryofficerAdapter().GetEntryOfficer(ref dbConn, LoginSession.EmpNo, LoginSession.LoginDate.ToDateTime(), "TERMINATION_DATE");
            return dtEntryEmp != null && dtEntryEmp.Select("EMP_NO = '" + sEmpNo.Trim().Replace("'", "''") + "'").Length > 0;
        }

        /// <summary>
        /// EO row with Emp NO
        /// </summary>
        public string GetEntryEmp
        {
            get
            {
                if (Request.Params["EO"] != null)
                {
                    if (ViewState["EntryEmp"] != null)
                        return (string)ViewState["EntryEmp"];
                    else
                    {
                        OpenDB();
                        var empName = new ClmEmployeeAdapter().GetEmpName(ref DbConn, Request.Params["EO"]);
                        string strClmEmp = " - [" + Request.Params["EO"] + "] " + empName.Trim();

                        ViewState.Add("EntryEmp", strClmEmp);
                        CloseDB();
                        return strClmEmp;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// get dropdownlist id
        /// </summary>
        /// <param name="sViewStateName"></param>
        /// <param name="sCategory"></param>
        /// <param name="sMapClaim"></param>
        protected void GetCode(string sViewStateName, string sCategory, string sMapClaim)
        {
            DropDownListDataManager objDataManager = new DropDownListDataManager();
            var dt = objDataManager.GetDropDownListCat(ref DbConn, sCategory, sMapClaim).Table;
            if (dt != null)
            {
                ViewState.Add(sViewStateName, dt);
            }
        }

        #region auto generation of email template by category

        /// <summary>
        /// main API for email template engine (popup)
        /// </summary>
        /// <param name="dbConn">db reference</param>
        /// <param name="currentPage">current page for msg dislay</param>
        /// <param name="sClaimCode">claim category code</param>
        /// <param name="sDesc">claim category description</param>
        public void PopulateEmailTemplate(ref DbConnect dbConn, Page currentPage, string sClaimCode, string sDesc)
        {
            //---[hardcoded for email engine]
            DropDownListDataManager objDataManager = new DropDownListDataManager();

            string sEmailStyle = "", sEmailHeader = "";

            DataTable dt = Helper.TrimDt(objDataManager.GetDropDownListCat(ref dbConn, "EMAILSTYLE", string.Empty).Table);
            if (dt != null && dt.Rows.Count > 0)
            {
                sEmailStyle = dt.Rows[0]["ID"].ToString().Trim();
            }

            DataTable dtEmailHeader = Helper.TrimDt(objDataManager.GetDropDownListCat(ref dbConn, "EMAILHEADER", string.Empty).Table);

            if (dtEmailHeader != null && dtEmailHeader.Rows.Count > 0)
            {
                sEmailHeader = dtEmailHeader.Rows[0]["ID"].ToString().Trim();
            }

            ClaimTemplateAdapter tAdapter = new ClaimTemplateAdapter();
            EmailTemplateAdapter emailTemplateAdapter = new EmailTemplateAdapter();
            DataSet dsClaimTemplate = tAdapter.GetTemplateByClaimCode(ref dbConn, PathHelper.eClaimServerMapPath, sClaimCode.Trim());

            if (!emailTemplateAdapter.Insert(ref dbConn, sClaimCode.Trim(), sDesc.Trim() + " TEMPLATE", "", sEmailStyle, sEmailHeader, dsClaimTemplate))
            {
                MsgBox.MsgPrompt(currentPage, "Error Caught : Insert Email Template.");
                return;
            }
        }

        //new email template table
        /// <summary>
        /// main API for mapping [claim category <> email template]
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        public void PopulateEmailMapping(ref DbConnect dbConn, string sClaimCode)
        {
            //retrieve back email template id
            EmailTemplateAdapter emailTemplateAdapter = new EmailTemplateAdapter();
            int iTemplateId = emailTemplateAdapter.GetTemplateId(ref dbConn);
            if (iTemplateId > 0)
            {
                EmailMappingItem emlMapping = new EmailMappingItem();
                emlMapping.iEmailTemplateFID = iTemplateId;
                emlMapping.sClaimCode = sClaimCode.Trim();

                EmailMappingAdapter emailMappingAdapter = new EmailMappingAdapter();

                if (!emailMappingAdapter.Insert(ref dbConn, emlMapping))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Email Mapping.");
                    CloseDB();
                    return;
                }
            }
        }

        #endregion auto generation of email template by category

        /// <summary>
        /// to return claim setup title text of left hand pane
        /// </summary>
        /// <returns></returns>
        public string GetClaimSetupText()
        {
            if (!Core.Extensionz.EqualsIgnoreCase(LoginSession.EApplication, "eTravel"))
                return "Claim Setup";
            else
                return "Travel Claim Setup";
        }


        /// <summary>
        /// to check whether split by EO QS
        /// </summary>
        /// <returns></returns>
        public bool IsEntryOfficerAccess()
        {
            if (HttpContext.Current.Request.Params["entryofficer"] != null)
                return true;

            if (HttpContext.Current.Request.Params["role"] != null)
                if (Core.Extensionz.EqualsIgnoreCase(HttpContext.Current.Request.Params["role"], "EntryOfficer"))
                    return true;

            return false;
        }

        /// <summary>
        /// to check whether split by Admin QS
        /// </summary>
        /// <returns></returns>
        public bool IsAdminAccess()
        {
            if (HttpContext.Current.Request.Params["isadmin"] != null)
                return true;

            return false;
        }
    }
}
