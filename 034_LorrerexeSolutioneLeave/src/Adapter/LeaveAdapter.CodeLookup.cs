/*
 * Looks up leave-code settings in the CODE table and a leave-set table, and fills web drop-down
 * lists from CODE. Most lookups search in tiers from the most specific to the least specific: rows
 * matching both company and leave scheme, then company with a blank scheme, then scheme with a
 * blank company, then rows with both blank. Each stops at the first tier that returns rows. The
 * session value ELeaveSession.SetEntpLvl decides which tiers GetDRCode and IsValidLvCode start
 * from. Database methods share a DbConnect passed by reference, return false when a query fails
 * and copy the connection's error message into the page's error field. Quoted values go through
 * EscapeSqlValue first, while ProrateDetail and GetFullHalf work only on values already loaded.
 */
using System;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        //get leave set detail
        public bool GetDRLeaveSet(ref DbConnect DbConn, ref DataTable dtLeaveSetDetail, string sLeaveScheme, string sCompanyCode, 
                                  string sLeaveCode, DateTime dDate, ref bool bDataExist)
        {
            // Tries the leave set for this company and scheme first. Each later call drops one or
            // both keys by passing an empty string, with a different mode number, so the order is
            // company and scheme, company only, scheme only, then neither.
            bool bRet = OpenTableLeaveSet(ref DbConn, sCompanyCode, sLeaveScheme, sLeaveCode, dDate, ref dtLeaveSetDetail, 1);//check leave
            if (!bRet) return false;

            // The row count, not bRet, decides the fallback: a query that succeeds with no rows
            // moves on to the next tier, while a failed query ends the method with false.
            if (dtLeaveSetDetail.Rows.Count <= 0)
            {
                dtLeaveSetDetail.Clear(); 
                bRet = OpenTableLeaveSet(ref DbConn, sCompanyCode, "", sLeaveCode, dDate, ref dtLeaveSetDetail, 4);
                if (!bRet) return false;
                if (dtLeaveSetDetail.Rows.Count <= 0)
                {                                        
                    dtLeaveSetDetail.Clear();
                    bRet = OpenTableLeaveSet(ref DbConn, "", sLeaveScheme, sLeaveCode, dDate, ref dtLeaveSetDetail, 2);
                    if (!bRet) return false;
                    if (dtLeaveSetDetail.Rows.Count <= 0)
                    {
                        dtLeaveSetDetail.Clear();
                        bRet = OpenTableLeaveSet(ref DbConn, "", "", sLeaveCode, dDate, ref dtLeaveSetDetail, 3);
                        if (!bRet) return false;
                        // bDataExist is only ever set to false here, so the caller must set it to
                        // true beforehand. A true return with bDataExist false means no tier had a
                        // row, not that a query failed.
                        if (dtLeaveSetDetail.Rows.Count <= 0)
                            bDataExist = false;
                    }
                }
            }
            return true;

        }

        //get leave code 
        public bool GetDRCode(ref DbConnect DbConn, ref DataTable dtCode, LeaveClass objLeaveClass,ref int bQueryUsed)
        {
            string sLeaveCodeQryString = "";
            string sField = "";
            string sSQL = "";
            bool bRet = false;

            // Only one filter string is kept: when N1Claim is set, it replaces the CODE filter
            // instead of being added to it, so N1Claim wins when both are given.
            if (objLeaveClass.LeaveCode != "")
                sLeaveCodeQryString = " AND CODE ='" + EscapeSqlValue(objLeaveClass.LeaveCode) + "' ";
            if (objLeaveClass.N1Claim != "")
                sLeaveCodeQryString = " AND N1CLAIM ='" + EscapeSqlValue(objLeaveClass.N1Claim) + "' ";
            // special handle for get n1claim at HRManageList( after import data at HRExcelUpload,HRImportData)
            sField = " * ";
            // Field is used as the select list as given; when it is empty, every column is read.
            if (objLeaveClass.Field != "")
                sField = objLeaveClass.Field;

            // An empty company or scheme turns its filter into a match on empty-or-NULL columns,
            // so with a blank key the specific query equals a more generic one. The renumbering at
            // the end relies on this.
            string sCompanyQuery = " (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ";
            string sSchemeQuery =  " (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
            if (objLeaveClass.LeaveScheme != "")
                sSchemeQuery = " LEAVE_SCHEME='" + EscapeSqlValue(objLeaveClass.LeaveScheme) + "' ";
            if (objLeaveClass.Company != "")
                sCompanyQuery = " COMPANY_CODE='" + EscapeSqlValue(objLeaveClass.Company) + "' ";

            //Full Setup
            if (ELeaveSession.SetEntpLvl == "2")
            {
                // Tier 1 runs only at level "2". bQueryUsed records which tier finally filled
                // dtCode, and every level path below assigns it.
                bQueryUsed = 1;  
                sSQL = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' "
                        + sLeaveCodeQryString + " AND " + sSchemeQuery + " AND " + sCompanyQuery + " order by [DESC]";

                bRet = DbConn.FillTable(sSQL, false, ref dtCode);
                if (!bRet)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return false;
                }
            }

            //Only company, scheme in maintain code module left blank, company and scheme not blank will follow type 1.
            if (dtCode.Rows.Count <= 0 || ELeaveSession.SetEntpLvl != "2")
            {
                //group 2 setting = Yes, group 3 setting = NO
                if (ELeaveSession.SetEntpLvl == "2")
                {
                    // At level "2", this tier runs only if tier 1 found nothing; it keeps the
                    // company filter but requires a blank scheme.
                    dtCode.Clear();

                    bQueryUsed = 2;
                    sSQL = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' "
                        + sLeaveCodeQryString + " AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND " + sCompanyQuery + " order by [DESC]";

                    bRet = DbConn.FillTable(sSQL, false, ref dtCode);
                    if (!bRet)
                    {
                        this.ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                }

                //Only scheme, only company in maintain code module left blank, company and scheme not blank will follow type 1.
                if (dtCode.Rows.Count <= 0 || ELeaveSession.SetEntpLvl != "2") 
                {
                    //group 2 setting = Yes , group 3 setting = Yes
                    // OR group 1 setting is yes
                    if (ELeaveSession.SetEntpLvl == "1" || ELeaveSession.SetEntpLvl == "2")
                    {
                        // Level "1" reaches this tier directly, because it skips tiers 1 and 2;
                        // level "2" reaches it only after both of those returned nothing.
                        dtCode.Clear();

                        bQueryUsed = 3;
                        sSQL = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' "
                            + sLeaveCodeQryString + "  AND " + sSchemeQuery + " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) order by [DESC]";

                        bRet = DbConn.FillTable(sSQL, false, ref dtCode);
                        if (!bRet)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                            return false;
                        }
                    }

                    // group 1 and 2 setting is No
                    if (dtCode.Rows.Count <= 0 || (ELeaveSession.SetEntpLvl != "1" && ELeaveSession.SetEntpLvl != "2"))
                    {
                        // Every other level comes straight here, and this is also the last
                        // fallback for levels "1" and "2". Example: at level "1" with no rows for
                        // the scheme, the result comes from here and bQueryUsed ends as 4.
                        dtCode.Clear();

                        bQueryUsed = 4;
                        sSQL = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' "
                            + sLeaveCodeQryString + "  AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) order by [DESC]";

                        bRet = DbConn.FillTable(sSQL, false, ref dtCode);
                        if (!bRet)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                            return false;
                        }

                        if (dtCode.Rows.Count <= 0) //Not found in leave set
                        {
                            // 0 tells the caller that no tier matched, while the method still
                            // returns true.
                            bQueryUsed = 0;
                        }

                    }
                }
            }
            
            // Renumbers the tier to the one whose filters actually ran. Example: Company "" and
            // LeaveScheme "S1" with rows found at tier 1 used the blank-company filter, so it is
            // reported as 3; with both keys blank it is reported as 4.
            if (bQueryUsed == 1)
            {
                if (objLeaveClass.Company == "" && objLeaveClass.LeaveScheme == "")
                    bQueryUsed = 4;
                else if (objLeaveClass.Company == "")
                    bQueryUsed = 3;
                else if (objLeaveClass.LeaveScheme == "")
                    bQueryUsed = 2;
            }

            // A tier-2 hit with a blank company ran with only blank filters, so it is reported as
            // 4. A value renumbered to 2 above always has a company, so it stays 2.
            if (bQueryUsed == 2)
            {
                if (objLeaveClass.Company == "")
                    bQueryUsed = 4;
            }

            // Likewise, a tier-3 hit with a blank scheme becomes 4, and a value renumbered to 3
            // above always has a scheme.
            if (bQueryUsed == 3)
            {
                if (objLeaveClass.LeaveScheme == "")
                    bQueryUsed = 4;
            }
            return true;
        }


        /// <summary>
        /// Picks the prorate rows that apply to a child by trying four filters in order. The first
        /// filter that matches anything is copied into a new table sorted by NO_OF_MONTHS.
        /// </summary>
        public DataTable ProrateDetail(DataTable dt, string leaveType, double dChildAge, DateTime bday, DateTime adopt)
        {
            DataTable dtRet = new DataTable();
            DataRow[] dRow;


            // Formula 2 rows place the birthday in a date range: after CONDITION1 and on or before
            // CONDITION2. Dates use the DataTable expression form #yyyy-MM-dd#.
            dRow = dt.Select("FORMULA=2 AND CONDITION1 < #" + bday.ToString("yyyy-MM-dd") + "# AND CONDITION2 >= #" + bday.ToString("yyyy-MM-dd") + "#", "NO_OF_MONTHS");

            if (dRow.Length != 0)
                dtRet = dRow.CopyToDataTable<DataRow>();
            else
            {
                // Formula 1 rows test the child's age the same way, exclusive at the start and
                // inclusive at the end: age 8 matches CONDITION1 7 with CONDITION2 9, but age 7
                // does not. CONDITION3 must fall on or before the adoption date for ADOP and on or
                // before the birthday for every other leave type.
                if (leaveType == "ADOP")
                    dRow = dt.Select("FORMULA=1 AND CONDITION1 < " + dChildAge + " AND CONDITION2 >= " + dChildAge
                 + " AND CONDITION3 is not null AND CONDITION3 <> '' AND CONDITION3 <=#" + adopt.ToString("yyyy-MM-dd") + "#", "NO_OF_MONTHS");
                else
                    dRow = dt.Select("FORMULA=1 AND CONDITION1 < " + dChildAge + " AND CONDITION2 >= " + dChildAge
                     + " AND CONDITION3 is not null AND CONDITION3 <> '' AND CONDITION3 <=#" + bday.ToString("yyyy-MM-dd") + "#", "NO_OF_MONTHS");

                //Child profile>> if bforn=[Normal way] date return data [exp:1 >=7<9]
                if (dRow.Length != 0)
                    dtRet = dRow.CopyToDataTable<DataRow>();
                else
                {
                    //Child profile>> if bforn=[Child Age > adopt date] date return data   [exp: 1>=7 ]
                    //if adopt is not empty or was a setting on adopt date, then will goes here
                    dRow = dt.Select("FORMULA=1 AND CONDITION1 < " + dChildAge + " AND CONDITION2 >= " + dChildAge
                       + " AND (CONDITION3 is null OR CONDITION3 = '')", "NO_OF_MONTHS");
                    // The age-only tier above takes rows with no CONDITION3 date. If it finds
                    // none, the last fallback takes rows that have no formula and blank
                    // conditions, which do not depend on age or date.
                    if (dRow.Length != 0)
                        dtRet = dRow.CopyToDataTable<DataRow>();
                    else
                    {
                        //bday is larger than child age
                        dRow = dt.Select("(FORMULA is null OR FORMULA=0) AND (CONDITION1 is null or CONDITION1='') AND (CONDITION2 is null or CONDITION2='') ", "NO_OF_MONTHS");
                        if (dRow.Length != 0)
                            dtRet = dRow.CopyToDataTable<DataRow>();
                    }
                }
            }
            // dtRet is replaced only when a tier matches, so when nothing matches the caller gets
            // the table created at the start, which has no columns and no rows.
            return dtRet;
        }

        /// <summary>
        /// Checks whether leaveCode exists in the most specific CODE tier that has any leave rows
        /// at all.
        /// </summary>
        public bool IsValidLvCode(ref DbConnect DbConn, string leaveCode, string company, string scheme)
        {
            string sCompanyQuery = " (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ";
            string sSchemeQuery = " (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
            if (!string.IsNullOrEmpty(scheme))
                sSchemeQuery = " LEAVE_SCHEME='" + EscapeSqlValue(scheme) + "' ";
            if (!string.IsNullOrEmpty(company))
                sCompanyQuery = " COMPANY_CODE='" + EscapeSqlValue(company) + "' ";

            // Sets the starting tier: 4 (scheme and company) at level "2", 2 (scheme with a blank
            // company) at level "1", and otherwise 1 (both blank). The loop counts down from
            // there, so level "1" never consults the company tiers.
            int iEntry = 1;//default setting

            //Full Setup
            if (ELeaveSession.SetEntpLvl == "2")
                iEntry = 4;
            else
            {
                if (ELeaveSession.SetEntpLvl == "1")
                    iEntry = 2;
            }

            while (iEntry > 0)
            {
                string sSQL = string.Empty;
                DataTable dt = new DataTable();
                if (iEntry == 4)
                    sSQL = "SELECT Code FROM CODE where CATEGORY = 'LEA' AND " + sSchemeQuery + " AND " + sCompanyQuery;
                else if (iEntry == 3)
                    sSQL = "SELECT Code FROM CODE where CATEGORY = 'LEA' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND " + sCompanyQuery;
                else if (iEntry == 2)
                    sSQL = "SELECT Code FROM CODE where CATEGORY = 'LEA' AND " + sSchemeQuery + " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)";
                else
                    sSQL = "SELECT Code FROM CODE where CATEGORY = 'LEA' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)";

                if (!DbConn.OpenTable(sSQL, ref dt))
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                // The first tier that has any rows decides the result: the code must appear
                // exactly once there, and lower tiers are not tried. Example: at level "2", if the
                // company-and-scheme tier has rows but not this code, the result is false even
                // when a blank-scheme tier lists it.
                if (dt.Rows.Count > 0)//checking
                {
                    DataRow[] dr = dt.Select("CODE='" + EscapeSqlValue(leaveCode) + "'");
                    return (dr.Length == 1);// exist
                }
                iEntry--;
                
                

            }

            // Reached only when every tier from the starting one down to 1 returned no rows.
            return false;//nothing found
        }


        /// <summary>
        /// Fills dtCode using the same four-tier order as GetDRLeaveSet: company and scheme,
        /// company only, scheme only, then neither. The column lists are fixed.
        /// </summary>
        public bool GetDTCode2(ref DbConnect DbConn, ref DataTable dtCode, string sLeaveScheme, string sCompanyCode, string sLeaveCode, string sSubQuery, ref bool bDataExist)
        {
            bool bRet = false;
            string sLeaveCodeQryString = "";
            if (sLeaveCode != "")
                sLeaveCodeQryString = " AND CODE ='" + EscapeSqlValue(sLeaveCode) + "' ";

            // The short column list is read when all leave codes are wanted; when one code is
            // requested, the long list of its settings is read instead.
            string sField = " [CODE],[DESC],METHOD,SELECTED,VAR_BUDGET,[DAY],ELVFLAG,FIL,CATEGORY_CODE,PAGE,N2CLAIM,N1CLAIM ";

            if (sLeaveCode != "")
                sField = " [CODE],[DESC],METHOD,REFFLAG,APY_MSG,FIL,CONFIRM_APPLY,FULL_HALF,CH,BLOCKLVL,BLOCKLVL_FIXED,AUTOAPPR,CC_REQUIRED,HR_ALERT,ADV_ON,HIDE_AMPM,PERIOD_APPLY,NATIONALITY,CUSTOM_FLOW_TYPE,CDOON,URGENTDY,MAP_REL,SUPPDOC,PAGE,PH,NO_ALERT,REASON_FLAG,[DAY],CHILD_LEAVE,CHILD_SELECT,CHILD_YEAR,CHILD_MAX_NO,CHILD_NATIONALITY,CHILD_AGE_METH,CONSUME_ENT,HR_APPR,N3CLAIM,CONFIRM_DATE_APPLY,SELECTED,SUPPDOC2,VAR_BUDGET,HR_EMP_NO,MONTH_APPLICABLE,ELVFLAG,CATEGORY_CODE,N2CLAIM,N1CLAIM,CCEMP,CCEMP2 ";

            // Scheme and company are compared with = even when empty, so at this tier an empty key
            // matches '' but not NULL; the later tiers cover NULL. sSubQuery is added after the
            // key filters in every tier.
            string sSQL = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' "
                     + sLeaveCodeQryString + " AND LEAVE_SCHEME='" + EscapeSqlValue(sLeaveScheme) + "' AND COMPANY_CODE='" + EscapeSqlValue(sCompanyCode) + "' " + sSubQuery + " order by [DESC]";


            bRet = DbConn.FillTable(sSQL, false, ref dtCode);
            if (!bRet)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (dtCode.Rows.Count <= 0)//Not found in leave set
            {
              
                dtCode.Clear();
           //option there is no scheme ^. Checking company only
                sSQL = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' " 
                + sLeaveCodeQryString + " AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND COMPANY_CODE='" + EscapeSqlValue(sCompanyCode) + "' " + sSubQuery + "  order by [DESC]";


                bRet = DbConn.FillTable(sSQL, false, ref dtCode);
                if (!bRet)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                //option there is no company ^. Checking scheme
                if (dtCode.Rows.Count <= 0)
                {
                    dtCode.Clear();
                    sSQL = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' "
                      + sLeaveCodeQryString + "  AND LEAVE_SCHEME='" + EscapeSqlValue(sLeaveScheme) + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) " + sSubQuery + "  order by [DESC]";

                    bRet = DbConn.FillTable(sSQL, false, ref dtCode);
                    if (!bRet)
                    {
                        this.ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                     //option neither found company & scheme
                    if (dtCode.Rows.Count <= 0)
                    {
                        dtCode.Clear();
                        sSQL = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' "
                               + sLeaveCodeQryString + "  AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) " + sSubQuery + "  order by [DESC]";

                        bRet = DbConn.FillTable(sSQL, false, ref dtCode);
                        if (!bRet)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                            return false;
                        }
                        if (dtCode.Rows.Count <= 0)
                        {
                            // As in GetDRLeaveSet, bDataExist is only ever cleared, and the method
                            // still returns true.
                            bDataExist = false;
                        }                           
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the one-character setting for the date's weekday from sFullHalf, counting from
        /// Monday at index 0 to Sunday at index 6, so sFullHalf needs at least seven characters or
        /// Substring throws. Example: "ABCDEFG" on a Wednesday gives "C".
        /// </summary>
        public string GetFullHalf(string sFullHalf, DateTime dDate)
        {
            string sLeaveFullHalf = "";

            // DayOfWeek.ToString returns the enum name, which does not change with culture, so
            // comparing against these English names works.
            if (dDate.DayOfWeek.ToString() == "Monday")
                sLeaveFullHalf = sFullHalf.Substring(0, 1);
            else if (dDate.DayOfWeek.ToString() == "Tuesday")
                sLeaveFullHalf = sFullHalf.Substring(1, 1);
            else if (dDate.DayOfWeek.ToString() == "Wednesday")
                sLeaveFullHalf = sFullHalf.Substring(2, 1);
            else if (dDate.DayOfWeek.ToString() == "Thursday")
                sLeaveFullHalf = sFullHalf.Substring(3, 1);
            else if (dDate.DayOfWeek.ToString() == "Friday")
                sLeaveFullHalf = sFullHalf.Substring(4, 1);
            else if (dDate.DayOfWeek.ToString() == "Saturday")
                sLeaveFullHalf = sFullHalf.Substring(5, 1);
            else if (dDate.DayOfWeek.ToString() == "Sunday")
                sLeaveFullHalf = sFullHalf.Substring(6, 1);

            // A date listed in the comma-separated session value PHFullHalf, written dd/MM/yyyy,
            // overrides the weekday setting with "W".
            if (Lorrerex.DataUtil.Str.Contains(ELeaveSession.PHFullHalf, dDate.ToString("dd/MM/yyyy"), ','))
                sLeaveFullHalf = "W";

            return sLeaveFullHalf;

        }

       

        /// <summary>
        /// Adds every row of the group-1 category, read through OpenTableCode with mode 26, to
        /// ddlCompany. Items already in the list are kept, and on failure false is returned without
        /// setting ErrMsg here.
        /// </summary>
        public bool BindDataDDLEntpGrp1(ref DbConnect DbConn, ref System.Web.UI.WebControls.DropDownList ddlCompany)
        {
            DataTable objDataTable = new DataTable();

            if (!OpenTableCode(ref DbConn, ELeaveSession.EntpGrp1Key, "", "", "", "", ref objDataTable, 26)) return false;


            foreach (DataRow objDataRow in objDataTable.Rows)
            {
                System.Web.UI.WebControls.ListItem objListItem = new System.Web.UI.WebControls.ListItem();
                objListItem.Value = objDataRow["CODE"].ToString().Trim();
                objListItem.Text = objDataRow["DESC"].ToString().Trim();
                ddlCompany.Items.Add(objListItem);
            }

            objDataTable.Dispose();

            return true;
        }

        public bool BindDataDDLEntpGrp2(ref DbConnect DbConn, string sCompany, ref System.Web.UI.WebControls.DropDownList ddlLvSchm)
        {

            DataTable objDataTable = new DataTable();

      
            // The column holding the group-1 code is named by the session, and an empty sCompany
            // lists only group-2 rows not tied to any group-1 code.
            string sGroup1Filter = "(" + ELeaveSession.EntpGrp1Field + " IS NULL OR " + ELeaveSession.EntpGrp1Field + "='')";
            if (sCompany != "")
            {
                sGroup1Filter = ELeaveSession.EntpGrp1Field + " = '" + EscapeSqlValue(sCompany) + "'";
            }

            string strSQL = "select [CODE], [DESC] from CODE where CATEGORY = '" + ELeaveSession.EntpGrp2Key + "' AND " + sGroup1Filter + " order by [DESC]";

            // The showall check comes after the filter is built and replaces the whole query,
            // listing every group-2 row; DISTINCT drops repeated CODE and DESC pairs.
            if (sCompany == "showall")
                strSQL = "select distinct( [CODE] ) , [DESC] from CODE where CATEGORY = '" + ELeaveSession.EntpGrp2Key + "' order by [DESC]";

            bool bRet = DbConn.FillTable(strSQL, false, ref objDataTable);
            // On failure, false is returned without copying the connection's error message.
            if (!bRet) return false;


            foreach (DataRow objDataRow in objDataTable.Rows)
            {
                System.Web.UI.WebControls.ListItem objListItem = new System.Web.UI.WebControls.ListItem();
                objListItem.Value = objDataRow["CODE"].ToString().Trim();
                objListItem.Text = objDataRow["DESC"].ToString().Trim();
                ddlLvSchm.Items.Add(objListItem);
            }

            objDataTable.Dispose();

            return true;
        }
        /// <summary>
        /// Looks up the description of a code in the group-1 or group-2 category and returns it
        /// trimmed. If the query fails or finds no row, the code itself is returned, so callers
        /// always get text to show.
        /// </summary>
        public string GetDescription(ref DbConnect DbConn, string category,string code)
        {
            string strKey = string.Empty;

            if (category == ELeaveSession.EntpGrp2Key)
                strKey = "CATEGORY = '" + ELeaveSession.EntpGrp2Key + "' AND CODE = '" + EscapeSqlValue(code) + "'";
            else if (category == ELeaveSession.EntpGrp1Key)
                strKey = "CATEGORY = '" + ELeaveSession.EntpGrp1Key + "' AND CODE = '" + EscapeSqlValue(code) + "'";

            string strSQL = "select [DESC] from CODE where " + strKey??"";
            DataTable objDataTable = new DataTable();

            if (!DbConn.FillTable(strSQL, false, ref objDataTable)) return code;

            return objDataTable.Rows.Count > 0 ? objDataTable.Rows[0]["DESC"].ToString().Trim() : code;
        }
        public bool BindDDLEntpAllLeaveCode(ref DbConnect DbConn, LeaveClass objLeaveClass, ref System.Web.UI.WebControls.DropDownList ddlLvCode) //For Admin view only
        {
            // An empty company or scheme falls back to matching empty-or-NULL columns, and the
            // scheme comes from lblLeaveScheme rather than LeaveScheme.
            string sCompanyGroup = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
            string sLeaveSchemeGrp = "(LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')";

            if (objLeaveClass.Company != "")
            {
                sCompanyGroup = "COMPANY_CODE = '" + EscapeSqlValue(objLeaveClass.Company) + "'";
            }

            if (objLeaveClass.lblLeaveScheme != "")
            {
                sLeaveSchemeGrp = "LEAVE_SCHEME = '" + EscapeSqlValue(objLeaveClass.lblLeaveScheme) + "'";
            }
            DataTable dt = new DataTable();
            string sSQL = "";
            sSQL = "select [CODE], [DESC] from CODE where CATEGORY = 'LEA' AND " + sLeaveSchemeGrp + " AND " + sCompanyGroup + " order by [DESC]";
            bool bRet = DbConn.OpenTable(sSQL, ref dt);
            if (!bRet)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return false;
            }

            // The generic tier is tried only when the first query used at least one real key,
            // because with both blank the first query already was the generic one. There is no
            // company-only or scheme-only tier here.
            if (dt.Rows.Count == 0 && (objLeaveClass.Company != "" || objLeaveClass.lblLeaveScheme != ""))
            {
                dt = new DataTable();
                sSQL = "select [CODE], [DESC] from CODE where CATEGORY = 'LEA' AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') order by [DESC]";
                bRet = DbConn.OpenTable(sSQL, ref dt);
                if (!bRet)
                {
                    this.sErrMsg = DbConn.ErrMsg;
                    return false;
                }
            }
            foreach (DataRow dr in dt.Rows)
            {
                FillDDLFromCodeTbl(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim(), ref ddlLvCode);
            }
            dt.Dispose();
            // Setting SelectedValue to a value that is not among the items throws, so the empty
            // catch leaves the list's default selection when the saved code is not offered.
            try
            {
                if (objLeaveClass.LeaveCode != "" && objLeaveClass.LeaveCode != null)
                    ddlLvCode.SelectedValue = objLeaveClass.LeaveCode;
            }
            catch
            { }

            return true;
        }


        /// <summary>
        /// Reads CODE rows of any category through a data reader into ddlCode, adding them to the
        /// existing items, and closes the reader after the loop.
        /// </summary>
        public bool BindDataDDLCode(ref DbConnect DbConn, string sCategory,ref System.Web.UI.WebControls.DropDownList ddlCode)
        {
            System.Data.IDataReader objDataReader = null;

            string strSQL = "select [CODE], [DESC] from CODE where CATEGORY = '" + EscapeSqlValue(sCategory) + "' order by [DESC]";

            bool bRet = DbConn.FillReader(strSQL, false, ref objDataReader);
            if (!bRet) return false;


            while (objDataReader.Read())
            {
                System.Web.UI.WebControls.ListItem objListItem = new System.Web.UI.WebControls.ListItem();
                objListItem.Value = objDataReader["CODE"].ToString().Trim();
                objListItem.Text = objDataReader["DESC"].ToString().Trim();
                ddlCode.Items.Add(objListItem);
            }
            
            objDataReader.Close();

            return true;
        }

        //double single quotes so a value stays inside its quoted literal
        private static string EscapeSqlValue(string sValue)
        {
            // Null is returned unchanged, and string concatenation then treats it as empty.
            // Example: it's becomes it''s.
            return sValue == null ? null : sValue.Replace("'", "''");
        }
    }
}
