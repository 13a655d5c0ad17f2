/*
 * Caps how much annual leave (code "ANNU") each selected employee carries forward into the login
 * year. Page_Load loads the company list, then the leave schemes for the chosen company, then the
 * employees in that scheme; the two dropdown handlers rerun the later steps of that chain when a
 * selection changes. btnProcess_Click reads the scheme's cut-off method, which selects hours or
 * days. For each employee it resets the entitlement, reads the balance, sums the approved leave
 * taken, and inserts a negative adjustment when the balance is more than the allowed carry-forward
 * plus the leave already taken. The handlers call OpenDB before using DbConn and CloseDB before
 * they return. The file also defines plain data holders for off days, public holidays, leave rows
 * and calendar day cells.
 */
using System;
using System.Web;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using System.Collections;
using System.Data;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public partial class LeaveBFCutOff : ELeaveBasePage
    {
        CodeAdapter adpCode = new CodeAdapter();
        LeaveAdapter adpLeave = new LeaveAdapter();
        /// <summary>
        /// Shared filter object that the handlers reuse. Company and LeaveScheme are set again from
        /// the dropdowns before each BindDDLEmployee call, so values left from an earlier step
        /// never leak into the employee query.
        /// </summary>
        LeaveClass objLeaveClass = new LeaveClass();
        YearlyEntitleAdapter adpYearlyEntitle  = new YearlyEntitleAdapter();
        EmpLeaveAdapter adpEmpLeave = new EmpLeaveAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Shows or hides the company and scheme rows and controls. The ddlCompany.Visible
                // and Enabled checks below depend on what this call decides.
                adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblComp, ref lblScheme, ref ddlCompany, ref ddlScheme);

                //set company
                OpenDB();
                if (ddlCompany.Visible)
                {
                    ddlCompany.Items.Clear();
                    if (ddlCompany.Enabled)
                    {
                        if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                        {
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }
                        // Starts with the empty-value company selected. The scheme and employee
                        // lists loaded below are therefore built for that selection.
                        ddlCompany.SelectedValue = "";
                    }
                }
                // If the company dropdown is hidden, this still reads its SelectedValue, which can
                // be empty, and the scheme list is loaded for that value.
                objLeaveClass.Company = ddlCompany.SelectedValue;
                objLeaveClass.Field = "ShowAll";
                if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                //employee
                objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
                DataTable dtsrc = new DataTable();
                if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dtsrc))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                }
                else
                {
                    MultiSelectListBox1.ByTableSource = true;
                    MultiSelectListBox1.TableSource = dtsrc;
                    MultiSelectListBox1.ColValue = "EMP_NO";
                    MultiSelectListBox1.ColText = "EMP_NAME";
                    // Every employee number in the source table is passed to the list box as its
                    // ExcludeList. BindData further down rebinds without setting ExcludeList.
                    ArrayList exList = new ArrayList(dtsrc.Rows.Count);
                    foreach (DataRow dr in dtsrc.Rows)
                        exList.Add(dr["EMP_NO"].ToString().Trim());
                    MultiSelectListBox1.ExcludeList = exList;
                    MultiSelectListBox1.BindData();
                    // The table is cleared and disposed right after binding, so the list box must
                    // have copied what it needs during BindData.
                    dtsrc.Clear();
                    dtsrc.Dispose();
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Rebinds the employee list box from the current company and scheme, so the list is filled
        /// again after a postback that ends in a message. On failure it closes the connection
        /// itself and returns false. On success it leaves DbConn open for the caller to close.
        /// </summary>
        private bool BindData()
        {
            //employee
            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
            DataTable dtsrc = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dtsrc))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return false;
            }
            else
            {
                MultiSelectListBox1.ByTableSource = true;
                MultiSelectListBox1.TableSource = dtsrc;
                MultiSelectListBox1.ColValue = "EMP_NO";
                MultiSelectListBox1.ColText = "EMP_NAME";
                MultiSelectListBox1.BindData();
                dtsrc.Clear();
                dtsrc.Dispose();
                return true;
            }
        }

        /// <summary>
        /// Runs the cut-off. It checks the input, reads the ANNU cut-off method once, and then
        /// processes each selected employee in turn. Any failure rebinds the list, shows the error,
        /// closes the connection and stops the loop.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            OpenDB();
            string sCutOffMethod = "";

            // A null or empty selection stops the process before any database change is made.
            if (MultiSelectListBox1.SelectedList == null || MultiSelectListBox1.SelectedList.Count == 0)
            {
                BindData();
                ErrMsg = "Please select Employee.";
                CloseDB();
            }
            else
            {
                //validate max day
                if ((txtMaxDay.Text.Trim() == "") || (!Misc.IsDouble(txtMaxDay.Text.Trim())))
                {
                    // The max-day field must be a number. Zero is accepted, and then the whole
                    // unused balance above the leave already taken is cut.
                    BindData();
                    ErrMsg = "Please set 'Max Day B/Fafter leave cut-off. (Zero if not applicable)' - numeric";
                    CloseDB();
                }
                else
                {
                    //get method
                    LeaveClass leSetup = new LeaveClass();
                    // Looks up the METHOD column of the ANNU code for the chosen company and
                    // scheme. The value "H" switches the sums and the adjustment to hours; any
                    // other value, or no row, uses days.
                    leSetup.Field = "METHOD";
                    leSetup.Company = ddlCompany.SelectedValue;
                    leSetup.LeaveScheme = ddlScheme.SelectedValue;
                    leSetup.LeaveCode = "ANNU";
                    int rCount = 0;
                    DataTable dtbLeSetup = new DataTable();
                    if (!adpLeave.GetDRCode(ref DbConn, ref dtbLeSetup, leSetup, ref rCount))
                    {
                        BindData();
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (dtbLeSetup.Rows.Count > 0)
                        {
                            if (!String.IsNullOrEmpty(dtbLeSetup.Rows[0]["METHOD"].ToString().Trim()))
                                sCutOffMethod = dtbLeSetup.Rows[0]["METHOD"].ToString().Trim();
                        }
                        dtbLeSetup.Dispose();
                    }

                    String xEmpNo;
                    String sHireDT="", sScheme="", sCompany="";
                    // If an employee fails partway through the loop, adjustments already inserted
                    // for earlier employees stay in place. Nothing here rolls them back.
                    for (int i = 0; i < MultiSelectListBox1.SelectedList.Count; i++)
                    {
                        // Reset for each employee. An employee with no data row then reaches
                        // GetDRLeaveSet with an empty scheme and company.
                        sHireDT = "";
                        sScheme = "";
                        sCompany = "";

                        xEmpNo = MultiSelectListBox1.SelectedList[i].ToString().Trim();
                        DataTable dtbEm = new DataTable();
                        if (!adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, xEmpNo, "OLD_LVSCHEME,CHANGE_DATE,HIRED_DATE,LEAVE_SCHEME,COMPANY_CODE", out dtbEm))
                        {
                            BindData();
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }
                        if (dtbEm.Rows.Count > 0)
                        {
                            sHireDT = dtbEm.Rows[0]["HIRED_DATE"].ToTrim();
                            sScheme = dtbEm.Rows[0]["LEAVE_SCHEME"].ToTrim();
                            sCompany = dtbEm.Rows[0]["COMPANY_CODE"].ToTrim();
                            // In effect, CHANGE_DATE replaces the hire date when it is a valid
                            // date and either UseEffAnnu is not "2", or the employee has no
                            // OLD_LVSCHEME.
                            if (((ELeaveSession.UseEffAnnu != "2") || (ELeaveSession.UseEffAnnu == "1") 
                                || (ELeaveSession.UseEffAnnu == "2" && String.IsNullOrEmpty(dtbEm.Rows[0]["OLD_LVSCHEME"].ToTrim()))
                                || (ELeaveSession.UseEffAnnu == "3"))
                                && Misc.IsDateTime(dtbEm.Rows[0]["CHANGE_DATE"].ToTrim()))
                                sHireDT = dtbEm.Rows[0]["CHANGE_DATE"].ToTrim();
                        }

                        //get lemaster
                        DataTable dtbLvSetup = new DataTable();
                        bool dtExist = true;
                        // Leave settings are looked up by the employee's own scheme and company,
                        // not by the dropdowns. dtExist false means no settings row was found, and
                        // processing stops.
                        if (!adpLeave.GetDRLeaveSet(ref DbConn, ref dtbLvSetup, sScheme, sCompany
                            , "ANNU", LoginSession.Year
                            , ref dtExist))
                        {
                            BindData();
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }
                        else if (!dtExist)
                        {
                            BindData();
                            ErrMsg = "Please set leave administration settings for default.";
                            CloseDB();
                            return;
                        }
                        // The period defaults to the current time. It is replaced by START_DATE
                        // and END_DATE from the first leave-settings row only when the employee
                        // row was found.
                        DateTime dtStartDT = DateTime.Now;
                        DateTime dtEndDT = DateTime.Now;
                        if (dtbEm.Rows.Count > 0)
                        {
                            DataRow la = dtbLvSetup.Rows[0];
                            dtStartDT = DateUtil.GetDate(la["START_DATE"].ToString().Trim());
                            dtEndDT = DateUtil.GetDate(la["END_DATE"].ToString().Trim());
                        }

                        //reset enterlement
                        if (!adpLeave.ReSetAdjuEmpEnt(ref DbConn, xEmpNo, sHireDT.ToDateTime(), dtStartDT, dtEndDT, "ANNU", LoginSession.Year, sCutOffMethod))
                        {
                            BindData();
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }

                        // The entitlement is read after ReSetAdjuEmpEnt, so the BF and CURRENT
                        // values below are the figures after the reset.
                        YearlyEntitleItem item = new YearlyEntitleItem();
                        double dBalBF = 0.00;
                        double dApplyLv = 0.00;
                        double dToTNewBal = 0.00;
                        string strID = "";

                        item.EmpNo = xEmpNo;
                        item.Year = LoginSession.Year;
                        item.LeaveCode = "ANNU";
                        // CURRENT is bracketed because it is a reserved word in SQL; ID is
                        // bracketed the same way.
                        item.ViewTable = "[ID],BF,[CURRENT],AVAIL";

                        DataTable dtbEntitle = new DataTable();
                        if (!adpYearlyEntitle.Open(ref DbConn, item, ref dtbEntitle))
                        {
                            BindData();
                            ErrMsg = adpYearlyEntitle.ErrMsg;
                            CloseDB();
                            return;
                        }
                        if (dtbEntitle.Rows.Count > 0)
                        {
                            DataRow dr1 = dtbEntitle.Rows[0];
                            strID = dr1["ID"].ToString().Trim();
                            // The balance is BF plus CURRENT. A field that does not parse as a
                            // number counts as zero, so BF 10 with CURRENT blank gives 10.
                            if (Misc.IsDouble(dr1["BF"].ToString().Trim()))
                                dBalBF = Convert.ToDouble(dr1["BF"].ToString().Trim());
                            if (Misc.IsDouble(dr1["CURRENT"].ToString().Trim()))
                                dBalBF += Convert.ToDouble(dr1["CURRENT"].ToString().Trim());

                            // Only a positive balance on a row with a known ID can be cut.
                            // Otherwise the employee is skipped with no adjustment.
                            if (dBalBF > 0.00 && strID != "")
                            {
                                //get total applied leave
                                LeavTrxAdapter.Parameter lvTrxP = new LeavTrxAdapter.Parameter();
                                lvTrxP.Query.EmpCode = xEmpNo;
                                lvTrxP.Query.LeaveCode = "ANNU";
                                lvTrxP.Query.Year = LoginSession.Year;
                                // Upper date bound is the last day of the login month. For month 2
                                // of a leap year, DaysInMonth gives day 29.
                                lvTrxP.Query.LeDate = (new DateTime(LoginSession.Year.ToInt(), LoginSession.Month.ToInt(), DateTime.DaysInMonth(LoginSession.Year.ToInt(), LoginSession.Month.ToInt()))).ToString("yyyy-MM-dd");
                                lvTrxP.Query.Status = "APPROVED";
                                if (!(new LeavTrxAdapter()).Open(ref DbConn, "dtLeavTrx", lvTrxP))
                                {
                                    BindData();
                                    ErrMsg = adpEmpLeave.ErrMsg;
                                    CloseDB();
                                    return;
                                }
                                if (DbConn.dbDataSet.Tables["dtLeavTrx"].Rows.Count > 0)
                                {
                                    // Sums the HOUR or DAY column of the approved ANNU
                                    // transactions, matching the cut-off method. With no rows,
                                    // dApplyLv stays 0.
                                    dApplyLv = DbConn.dbDataSet.Tables["dtLeavTrx"].Compute(sCutOffMethod == "H" ? "Sum(HOUR)" : "Sum(DAY)", "").ToDouble();
                                }
                                //total preleave
                                dToTNewBal = Convert.ToDouble(txtMaxDay.Text.Trim());

                                dToTNewBal += dApplyLv;

                                // New balance is max day plus applied leave minus balance. For
                                // example, max 5, applied 3 and balance 12 give 5 + 3 − 12 = −4.
                                dToTNewBal = dToTNewBal - dBalBF;
                                // Only a negative result is written. A balance already within the
                                // limit is left unchanged.
                                if (dToTNewBal < 0.00)
                                {
                                    //create adj record
                                    AdjustmentAdapter adj = new AdjustmentAdapter();
                                    AdjustmentItem adjItem = new AdjustmentItem();
                                    adjItem.EmpNo = xEmpNo;
                                    adjItem.LeaveCode = "ANNU";
                                    adjItem.Type = "3";
                                    // The adjustment is dated the first of January of the login
                                    // year, and it holds the negative amount, for example −4,
                                    // which brings the balance of 12 down to 8.
                                    adjItem.LeaveDate = new DateTime(Convert.ToInt32(LoginSession.Year), 1, 1);

                                    // The amount goes into hours or days to match the unit used
                                    // for the sum above.
                                    if (sCutOffMethod == "H")
                                        adjItem.LvHour = dToTNewBal;
                                    else
                                        adjItem.LvDay = dToTNewBal;
                                    // The adjustment is inserted already approved.
                                    adjItem.Approval = "Y";

                                    if (!adj.InsertAdjustmentItem(ref DbConn, false, adjItem))
                                    {
                                        BindData();
                                        ErrMsg = adj.ErrMsg;
                                        CloseDB();
                                        return;
                                    }

                                }
                            }
                        }
                    }
                    // Clears the selection before rebinding, so the list comes back with nothing
                    // picked after a successful run.
                    MultiSelectListBox1.SelectedList = null;
                    BindData();
                    ErrMsg = "BF Cut Off - Done.";
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Reloads the employee list for the newly chosen scheme, with all of its employees in
        /// ExcludeList, as on first load.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            //employee
            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
            DataTable dtsrc = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dtsrc))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
            }
            else
            {
                MultiSelectListBox1.ByTableSource = true;
                MultiSelectListBox1.TableSource = dtsrc;
                MultiSelectListBox1.ColValue = "EMP_NO";
                MultiSelectListBox1.ColText = "EMP_NAME";
                ArrayList exList = new ArrayList(dtsrc.Rows.Count);
                foreach (DataRow dr in dtsrc.Rows)
                    exList.Add(dr["EMP_NO"].ToString().Trim());
                MultiSelectListBox1.ExcludeList = exList;
                MultiSelectListBox1.BindData();
                dtsrc.Clear();
                dtsrc.Dispose();
                CloseDB();
            }
        }

        /// <summary>
        /// Changing the company reloads the schemes for it first. The employee list is then loaded
        /// for whichever scheme BindLeaveScheme leaves selected.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            objLeaveClass.Company = ddlCompany.SelectedValue;
            if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            //employee
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
            DataTable dtsrc = new DataTable();
            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref dtsrc))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
            }
            else
            {
                MultiSelectListBox1.ByTableSource = true;
                MultiSelectListBox1.TableSource = dtsrc;
                MultiSelectListBox1.ColValue = "EMP_NO";
                MultiSelectListBox1.ColText = "EMP_NAME";
                ArrayList exList = new ArrayList(dtsrc.Rows.Count);
                foreach (DataRow dr in dtsrc.Rows)
                    exList.Add(dr["EMP_NO"].ToString().Trim());
                MultiSelectListBox1.ExcludeList = exList;
                MultiSelectListBox1.BindData();
                dtsrc.Clear();
                dtsrc.Dispose();
                CloseDB();
            }
        }
    }

    /// <summary>
    /// Holds a date and a day label. The constructor always overwrites the field defaults.
    /// </summary>
    public class OffDay
    {
        public DateTime Date = new DateTime(2000, 1, 1);
        public String Day = String.Empty;

        public OffDay(DateTime Date, String Day)
        {
            this.Date = Date;
            this.Day = Day;
        }
    }

    /// <summary>
    /// Untyped list; AddItem wraps its arguments in an OffDay, so items read back must be cast to
    /// OffDay.
    /// </summary>
    public class OffDayList : ArrayList
    {
        public void AddItem(DateTime Date, String Day)
        {
            Add(new OffDay(Date, Day));
        }
    }

    public class PublicHoliday
    {
        public DateTime Date = new DateTime(2000, 1, 1);
        public String Day = String.Empty;

        public PublicHoliday(DateTime Date, String Day)
        {
            this.Date = Date;
            this.Day = Day;
        }
    }

    /// <summary>
    /// Untyped list whose AddItem stores PublicHoliday objects; callers cast items back when
    /// reading.
    /// </summary>
    public class PublicHolidayList : ArrayList
    {
        public void AddItem(DateTime Date, String Day)
        {
            Add(new PublicHoliday(Date, Day));
        }
    }

    /// <summary>
    /// One leave row with employee details, the amount in both days and hours, and approval, cancel
    /// and urgent flags.
    /// </summary>
    public class LeaveItem
    {
        public String Id = "";
        public String EmpNo = "";
        public String EmpAlias = "";
        public String EmpName = "";
        public String Dept = "";
        public DateTime Date = new DateTime(2000, 1, 1);
        public String LeaveCode = "";
        public double Day = 0;
        public double Hour = 0;
        public String AMPM = "";
        public String Approved = "";
        public String Reason = "";
        public String Reference = "";
        public String TimeIn = "";
        public String TimeOut = "";
        public String HRRecommend = "";
        public String CancelFlag = "";
        public Boolean IsUrgent = false;

        /// <summary>
        /// The sTimeIn and sTimeOut arguments are stored in the TimeIn and TimeOut fields. All
        /// other arguments map to fields of the same name.
        /// </summary>
        public LeaveItem(String Id, String EmpNo, String EmpAlias, String EmpName, String Dept, DateTime Date, String LeaveCode, double Day, double Hour, String AMPM, String Approved, String Reason, String Reference, string sTimeIn, string sTimeOut, String HRRecommend, String CancelFlag, Boolean IsUrgent)
        {
            this.Id = Id;
            this.EmpNo = EmpNo;
            this.EmpAlias = EmpAlias;
            this.EmpName = EmpName;
            this.Dept = Dept;
            this.Date = Date;
            this.LeaveCode = LeaveCode;
            this.Day = Day;
            this.Hour = Hour;
            this.AMPM = AMPM;
            this.Approved = Approved;
            this.Reason = Reason;
            this.Reference = Reference;
            this.TimeIn = sTimeIn;
            this.TimeOut = sTimeOut;
            this.HRRecommend = HRRecommend;
            this.CancelFlag = CancelFlag;
            this.IsUrgent = IsUrgent;
        }
    }

    /// <summary>
    /// Untyped list whose AddItem builds a LeaveItem from the same argument list as the LeaveItem
    /// constructor.
    /// </summary>
    public class LeaveItemList : ArrayList
    {
        public void AddItem(String Id, String EmpNo, String EmpAlias, String EmpName, String Dept, DateTime Date, String LeaveCode, double Day, double Hour, String AMPM, String Approved, String Reason, String Reference, string sTimeIn, string sTimeOut, String HRRecommend, String CancelFlag, Boolean IsUrgent)
        {
            Add(new LeaveItem(Id, EmpNo, EmpAlias, EmpName, Dept, Date, LeaveCode, Day, Hour, AMPM, Approved, Reason, Reference, sTimeIn, sTimeOut, HRRecommend, CancelFlag, IsUrgent));
        }
    }

    public class CustomDay
    {
        public int year = 0;
        public int month = 0;
        public int day = 0;
        public string url = "";
        public string back = "";
        public string text = "";

        /// <summary>
        /// The argument order puts back before url, unlike the field order. Null url, back or text
        /// become empty strings, so readers never see null in them.
        /// </summary>
        public CustomDay(int year, int month, int day, string back, string url, string text)
        {
            this.year = year;
            this.month = month;
            this.day = day;
            this.url = url == null ? string.Empty : url;
            this.back = back == null ? string.Empty : back;
            this.text = text == null ? string.Empty : text;
        }
    }
}
