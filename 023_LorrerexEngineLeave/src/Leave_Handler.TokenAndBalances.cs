/*
 * Reads per-company leave settings and works out leave balances from the leave tables. GetToken
 * turns the eLeave setup rows into a TokenItem and fills defaults. GetLieuBalanceOnTermination
 * uses that token, the employee record and the leave code settings, runs CalculateOIL, then sums
 * EMPLIEU balances against the termination date. InitializeNewYear trims the next period's
 * brought-forward amount in the employee entitlement. Failures surface as ErrMsg with a false or
 * null result, or as a zero balance. Each raw query opens and closes DbConn around its single
 * read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Web;
using System.Web.UI;

using Lorrerex.DataUtil;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Data;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

using Lorrerex.Engine.Leave;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        #region Adapter
        /// <summary>
        /// One instance of each adapter lives as long as the handler and is reused by every call on
        /// it.
        /// </summary>
        private AllocateAdapter         adpAllocate     = new AllocateAdapter();
        private EmpEntAdapter           adpEmpEnt       = new EmpEntAdapter();
        private EmpleaveAdapter         adpEmpleave     = new EmpleaveAdapter();
        private  EmpLieuAdapter         adpEmpLieu      = new EmpLieuAdapter();
        private EmployeeAdapter         adpEmployee     = new EmployeeAdapter();
        private EmpLvtxAdapter          adpEmpLvtx      = new EmpLvtxAdapter();
        private LvCodeAdapter           adpCode         = new LvCodeAdapter();
        private LvEmpPromoteAdapter     adpLvEmpPromote = new LvEmpPromoteAdapter();
        private LvQueryAdapter          adpQuery        = new LvQueryAdapter();
        private LeaveTrxAdapter         adpLeaveTrx     = new LeaveTrxAdapter();
        private LeaveSetAdapter         adpLeaveSet     = new LeaveSetAdapter();
        private FamilyAdapter           adpFamily       = new FamilyAdapter();
        private ProrateAllocateAdapter  adpProrateAllocate = new ProrateAllocateAdapter();
        private QueryCutOffAdapter      adpQueryCutOff  = new QueryCutOffAdapter();
        private SetupAdapter            adpSetup        = new SetupAdapter();
        private EmploymtAdapter         adpEmploymt     = new EmploymtAdapter();
        private EmpCld2Adapter          adpEmpCld2      = new EmpCld2Adapter();
        private EmpCldAdapter           adpEmpCld       = new EmpCldAdapter();
        private ESetup2Adapter          adpESetup2      = new ESetup2Adapter();
        private LvMailLogAdapter        adpMaillog      = new LvMailLogAdapter();
        private ESetup0Adapter          adpESetup0      = new ESetup0Adapter();
        private LvIntPassAdapter        adpIntPass      = new LvIntPassAdapter();
        private LeaveTravelInfoAdapter  adpLeaveTravel  = new LeaveTravelInfoAdapter();
        private LeavTrxBakAdapter       adpLeavTrxBak   = new LeavTrxBakAdapter();
        private LeaveLogSettingAdapter  adpLeaveLogSetting = new LeaveLogSettingAdapter();
        private LeaveLogAdapter         adpLeaveLog     = new LeaveLogAdapter();
        private MapLeaveCodeAdapter     adpMapLeaveCode = new MapLeaveCodeAdapter();
        #endregion

        #region hdlrControl
        private Control_Handler hdlrControl = new Control_Handler();
        #endregion

        /// <summary>
        /// Returns the remaining balance for the first code in the oil_lv_code setting as of the
        /// employee's termination date. It returns 0 when a lookup fails, the employee has no valid
        /// termination date, no code is set or no balance rows match.
        /// </summary>
        public double GetLieuBalanceOnTermination(
          string empNo, string loginCompany, string loginYear, string deptMapField)
        {            
            TokenItem token = GetToken(loginCompany, deptMapField, loginYear);
            EmployeeItem employee = new EmployeeItem();

            MiscItem input = new MiscItem()
            {
                EmpNo = empNo
            };

            if (!adpEmployee.GetEmployeeData(input , token, ref employee))
                return 0;

            if (string.IsNullOrEmpty(employee.TerminationDate) || !Misc.IsDateTime(employee.TerminationDate))
                return 0;

            DateTime termsDate = employee.TerminationDate.ToDateTime();

            // Only the first code of a comma list is used: a setting of A,B gives A for both
            // queries.
            string oilLvCode = token.OILLvCode.Contains(",") ?
                token.OILLvCode.Split(',')[0] : token.OILLvCode;
            
            LvCodeItem item = new LvCodeItem();
            MiscItem input2 = new MiscItem(){LeaveCode = oilLvCode};
            DataTable t = new DataTable();            
            // Leave code settings come from the first row found; with no rows, item stays a
            // default LvCodeItem and is still passed to CalculateOIL.
            if (!adpCode.GetEntpQuery(input2, token, employee, ref t))                return 0;

            if (t.Rows.Count > 0)
                item = TableConverter.ToClass<LvCodeItem>(t);
            t.Clear(); t.Dispose(); 

            // An empty oil_lv_code, which GetToken turns into empty text when missing, skips all
            // work and ends at return 0.
            if (token.OILLvCode != "")
            {
                // CalculateOIL runs before the sums are read, and a false result makes the method
                // return 0.
                if (!CalculateOIL(token, item, employee, loginYear)){
                    return 0;}
                
                string StartYear = loginYear;

                // The range starts at January 1 of oil_start_year when that is set, else of
                // loginYear, and ends at December 31 of loginYear.
                if (token.OILStartYear != "") StartYear = token.OILStartYear;
                // The first sum is the BALANCE of rows with ADJU_TYPE 1, empty or NULL, for this
                // employee and code, whose expiry is missing or not before the termination date.
                // Values are quoted after SqlStr doubles their single quotes.
                string sqlSelect = "select SUM(BALANCE) as SUM_BAL " +
                " from EMPLIEU where EMP_NO = '" + SqlStr(empNo) + "' " +
                " and LEAVE_CODE = '" + SqlStr(oilLvCode) + "' " +
                " and LEAVE_DATE >= '" + SqlStr(StartYear) + "-01-01' " +
                " and LEAVE_DATE <= '" + SqlStr(loginYear) + "-12-31' " +
                " and (EXPIRED_DATE is null or EXPIRED_DATE >= '" + termsDate.ToString("yyyy-MM-dd") + "') " +
                " and (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) ";

                // With oil_effective set to 1, rows dated after the termination date are also left
                // out of the first sum.
                if (token.OILEffective == "1")

                    sqlSelect = sqlSelect + " and LEAVE_DATE <= '" + termsDate.ToString("yyyy-MM-dd") + "'";

                // The connection is opened just for this read and closed on both the failure and
                // the success path.
                OpenDB();

                DataTable dt = new DataTable();

                if (!DbConn.OpenTable(sqlSelect, ref  dt))
                {
                    CloseDB();
                    return 0;
                }
                CloseDB();

                double oilBalance = 0;

                if (dt.Rows.Count > 0)
                {
                    DataRow rd = dt.Rows[0];

                    // SUM over no rows yields one row with a NULL value, which reads as empty text
                    // here and falls through to return 0.
                    if (rd["SUM_BAL"].ToString().Trim() != "")
                    {
                        double sumOil = Convert.ToDouble(rd["SUM_BAL"].ToString().Trim());

                        // An exception in this second stage is swallowed, and the first sum is
                        // returned unchanged.
                        try
                        {
                            // The second sum is LVDAY+LVHOUR of ADJU_TYPE 3 rows from the start
                            // year up to the termination date rather than the end of loginYear. It
                            // also accepts the fixed early expiry value written in the query as a
                            // missing expiry.
                            sqlSelect = "select SUM(LVDAY+LVHOUR) as SUM_BAL " +
                                        " from EMPLIEU where EMP_NO = '" + SqlStr(empNo) + "' " +
                                        " and LEAVE_CODE = '" + SqlStr(oilLvCode) + "' " +
                                        " and LEAVE_DATE >= '" + SqlStr(StartYear) + "-01-01' " +
                                        " and LEAVE_DATE <= '" + termsDate.ToString("yyyy-MM-dd") + "' " +
                                        " and (EXPIRED_DATE is null or EXPIRED_DATE = '1900-01-01' or EXPIRED_DATE >= '" + termsDate.ToString("yyyy-MM-dd") + "') " +
                                        " and ADJU_TYPE='3' ";

                            OpenDB();

                            DataTable dt2 = new DataTable();

                            // A failed second read returns 0, not the first sum.
                            if (!DbConn.OpenTable(sqlSelect, ref  dt2))
                            {
                                CloseDB();
                                return 0;
                            }
                            CloseDB();

                            if (dt2.Rows.Count > 0)
                            {
                                DataRow rd2 = dt2.Rows[0];

                                if (rd2["SUM_BAL"].ToString().Trim() != "")
                                {
                                    // The result is the first sum minus the second: a BALANCE
                                    // total of 10 with 3 in ADJU_TYPE 3 rows gives 7. No floor is
                                    // applied, so 2 minus 3 gives -1.
                                    sumOil = sumOil - Convert.ToDouble(rd2["SUM_BAL"].ToString().Trim());
                                }
                            }


                        }
                        catch { }

                        
                        return sumOil;

                    }
                }
            } // token
            

            return 0;
        }

        /// <summary>
        /// Builds the settings token for a company in three steps: fixed defaults first, then any
        /// eLeave setup rows override them, then empty values are replaced by defaults or empty
        /// text. Returns null, with ErrMsg ending in -12070, when setup cannot be read.
        /// </summary>
        public TokenItem GetToken(string company, string deptMapField = null, string year = null)
        {
            // These defaults hold only until a setup row with the same meaning is read; a row with
            // an empty value overwrites them with empty text.
            TokenItem token = new TokenItem()
            {
                Year = year,
                Company = company,
                DeptMapField = deptMapField,
                ChildKeyField = "IC_PASSPORT_NUM",
                EntpGrp1Field = "COMPANY_CODE",
                EntpGrp2Field = "Leave_Scheme",
                ChildYear = "7",
                ChildAgeMeth = "Annivesary"
            };

            ESetup0Adapter.Parameter input = new ESetup0Adapter.Parameter();
            input.Query.Category = "eLeave";
            DataTable t = new DataTable();
            if (!adpESetup0.Open(ref t, input))
                {ErrMsg = adpESetup0.ErrMsg + "-12070"; return null;}

            // Each row is matched on its trimmed PARAM text and stores its trimmed VALUE. Unknown
            // params are ignored, and when a param appears twice the later row wins.
            foreach (DataRow r in t.Rows)
            {
                if (r["PARAM"].ToString().Trim() == "set_entp_lvl")
                    token.SetEntpLvl = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "entp_grp1")
                    token.EntpGrp1Field = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "entp_grp2")
                    token.EntpGrp2Field = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "cat_map_field")
                    token.CatMapField = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "ecal_dept_field")
                    token.ECalDeptField = r["VALUE"].ToString().Trim(); 
                else if (r["PARAM"].ToString().Trim() == "child_year")
                    token.ChildYear = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "child_age_meth")
                    token.ChildAgeMeth = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "child_maxday_lv")
                    token.ChildMaxDayLv = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "child_year2")
                    token.ChildYear2 = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "child_key_field")
                    token.ChildKeyField = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "sick_lv")
                    token.SickLv = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "hosp_lv")
                    token.HospLv = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "promote_meth")
                    token.PromoteMeth = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "oil_lv_code")
                    token.OILLvCode = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "oil_start_year")
                    token.OILStartYear = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "oil_effective")
                    token.OILEffective = r["VALUE"].ToString().Trim();
                else if (r["PARAM"].ToString().Trim() == "ro_lv_code")
                    token.ROLvCode = r["VALUE"].ToString().Trim();
            }
            t.Clear(); t.Dispose();

            // If either DeptMapField or DeptMapKey is empty, both are reset, so a caller's
            // deptMapField is kept only when DeptMapKey already holds a value; nothing in this
            // method sets DeptMapKey.
            if (string.IsNullOrEmpty(token.DeptMapField) || string.IsNullOrEmpty(token.DeptMapKey))
            { token.DeptMapField = "DEPARTMENT_CODE"; token.DeptMapKey = "DEP"; }
            if (string.IsNullOrEmpty(token.CatMapField))
                token.CatMapField = "CATEGORY_CODE";
            if (string.IsNullOrEmpty(token.ECalDeptField))
                token.ECalDeptField = "DEPARTMENT_CODE";
            if (string.IsNullOrEmpty(token.SectAppLvFld))
                token.SectAppLvFld = "SECTION_CODE";
            if (string.IsNullOrEmpty(token.AdvMapField))
                token.AdvMapField = "CATEGORY_CODE";
            // These checks turn null into empty text so later code can call string members such as
            // Contains. An empty child_year row leaves ChildYear empty rather than restoring the
            // initializer's 7.
            if (string.IsNullOrEmpty(token.CalYearLv))
                token.CalYearLv = "";
            if (string.IsNullOrEmpty(token.HospLv))
                token.HospLv = "";
            if (string.IsNullOrEmpty(token.SickLv))
                token.SickLv = "";
            if (string.IsNullOrEmpty(token.ChildYear))
                token.ChildYear = "";
            if (string.IsNullOrEmpty(token.ChildAgeMeth))
                token.ChildAgeMeth = "";
            if (string.IsNullOrEmpty(token.ChildMaxDayLv))
                token.ChildMaxDayLv = "";
            if (string.IsNullOrEmpty(token.ChildYear2))
                token.ChildYear2 = "";
            if (string.IsNullOrEmpty(token.ChildKeyField))
                token.ChildKeyField = "";
            if (string.IsNullOrEmpty(token.PromoteMeth))
                token.PromoteMeth = "";
            if (string.IsNullOrEmpty(token.OILLvCode))
                token.OILLvCode = "";
            if (string.IsNullOrEmpty(token.OILStartYear))
                token.OILStartYear = "";
            if (string.IsNullOrEmpty(token.ROLvCode))
                token.ROLvCode = "";

            return token;
        }
        // ************* initialize leave of the year *****************
        public bool InitializeNewYear(int LeaveId)
        {   DataTable t = new DataTable();
            // Loads leave record LeaveId and subtracts its days, or its hours when days are zero,
            // from the brought-forward amount for the same employee and code in the following
            // period, floored at zero. Returns false with ErrMsg set when a read or update fails,
            // and true otherwise, including when the record or the entitlement row is missing.
            EmpleaveAdapter.Parameter input = new EmpleaveAdapter.Parameter();
            input.Query.Id = LeaveId;
            if (!adpEmpleave.Open(ref t, input))
                {ErrMsg = adpEmpleave.ErrMsg + "-12410"; return false;}

            EmpleaveItem item = new EmpleaveItem();
            if (t.Rows.Count > 0)
            {
                item = TableConverter.ToClass<EmpleaveItem>(t); 
                int Year = 0;
                // The next period is Period plus one when Period is an integer (7 gives 8), else
                // the Start_Date year plus one, else 0.
                if (Misc.IsInteger(item.Period))
                    Year = item.Period.ToInt() + 1;
                else if (Misc.IsDateTime(item.Start_Date))
                    Year = Convert.ToDateTime(item.Start_Date).Year + 1;
                     
                // TO UPDATE EmpEnt BF CARRY FORWARD
                DataTable t2 = new DataTable();
                EmpEntAdapter.Parameter input2 = new EmpEntAdapter.Parameter();
                input2.Field = EmpEntAdapter.Field.Bf;
                input2.Query.EmpNo = item.EmpCode;
                input2.Query.LeaveCode = item.Leave_Code;
                input2.Query.FinPeriod = Year.ToString();
                if (!adpEmpEnt.Open(ref t2, input2))
                    {ErrMsg = adpEmpEnt.ErrMsg + "-12429"; return false;}

                if (t2.Rows.Count > 0)
                {
                    double bf = 0;
                    // BF stays 0 unless the cell reads as a double, and the update below runs only
                    // for a positive BF.
                    if (Misc.IsDouble(t2.Rows[0]["BF"])) bf = Convert.ToDouble(t2.Rows[0]["BF"]);       

                    if (bf > 0)
                    {
                        // Day takes precedence: BF 5 with Day 2 gives 3, while Day 0 and Hour 8
                        // gives -3, which the next line raises to 0.
                        if (item.Day > 0) bf -= item.Day;
                        else if (item.Hour > 0) bf -= item.Hour;
                        if (bf < 0) bf = 0;

                        // A new parameter replaces the one used for the read, so only BF and the
                        // Id of the first matching row are set for Update.
                        input2 = null; 
                        input2 = new EmpEntAdapter.Parameter();
                        input2.Query.BF = bf;
                        input2.Query.Id = t2.Rows[0]["ID"].ToInt();

                        if (!adpEmpEnt.Update(input2))
                            {ErrMsg = adpEmpEnt.ErrMsg + "-12464"; return false;}
                    }
                }
                t2.Clear(); t2.Dispose();
            } // end item


            
            t.Clear(); t.Dispose(); 

            return true;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal: a'b becomes
        /// a''b, and null becomes empty text.
        /// </summary>
        private static string SqlStr(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
