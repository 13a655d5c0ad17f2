/*
 * Describes one row of the CODE table, which holds many code categories in one place. The class
 * holds plain get/set properties with no logic. Each property carrying a Field attribute names a
 * CODE column, and a Loggable flag marks it true or false. IsActive, EAPPR, ViewTable, OrderBy and
 * Level carry no Field attribute, so they name no column. A new instance has null strings, zero
 * numbers, a null Day and "*" in ViewTable.
 */
using System;
using System.Web;

/// <summary>
/// The CodeItem has all the properties for manage the Code file.
/// The Code file is a table for maintaining several category of code such as Job Grade, Department, Section, etc..
/// </summary>
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Entity mapping to table CODE
    /// </summary>
    [Table("CODE")]
    public class CodeItem
    {
        /// <summary>
        /// IsActive and EAPPR carry neither Field nor Loggable, unlike the column properties below,
        /// and read null until set.
        /// </summary>
        public String IsActive { get; set; }

        public String EAPPR { get; set; }

        #region Private Field

        /// <summary>
        /// Starts as "*", so ViewTable reads "*" until a caller sets it; being protected, a
        /// subclass can change the default.
        /// </summary>
        protected string sViewTable = "*";

        #endregion
        #region Public Properties

        public string ViewTable
        {
            get { return sViewTable; }
            set { sViewTable = value; }
        }
        /// <summary>
        /// This has no initializer and reads null until set, unlike EmpCertificationItem.OrderBy,
        /// which starts as an empty string.
        /// </summary>
        public string OrderBy { get; set; }
        /// <summary>
        /// Code and Category are Loggable(false) while Description and CategoryCode are
        /// Loggable(true); keep each flag with its property when renaming or moving one.
        /// </summary>
        [Field("CODE", false)]
        [Loggable(false)]
        public string Code { get; set; }
        [Field("DESC", false)]
        [Loggable(true)]
        public string Description { get; set; }
        [Field("CATEGORY", false)]
        [Loggable(false)]
        public string Category { get; set; }
        [Field("CATEGORY_CODE", false)]
        [Loggable(true)]
        public string CategoryCode { get; set; }
        [Field("MAPCODE", false)]
        [Loggable(true)]
        public string MapCode { get; set; }
        [Field("SUP1", false)]
        [Loggable(true)]
        public string Sup { get; set; }
        [Field("SUP2", false)]
        [Loggable(true)]
        public string Sup2 { get; set; }
        [Field("SUP3", false)]
        [Loggable(true)]
        public string Sup3 { get; set; }
        [Field("SUP4", false)]
        [Loggable(true)]
        public string Sup4 { get; set; }
        [Field("SUP5", false)]
        [Loggable(true)]
        public string Sup5 { get; set; }
        [Field("SUP6", false)]
        [Loggable(true)]
        public string Sup6 { get; set; }
        /// <summary>
        /// PH, CH and Percents are non-nullable doubles, so a new item reads 0 for each and cannot
        /// tell "not set" apart from a real zero.
        /// </summary>
        [Field("PH", false)]
        [Loggable(false)]
        public double PH { get; set; }
        [Field("CH", false)]
        [Loggable(false)]
        public double CH { get; set; }
        [Field("PERCENTS", false)]
        [Loggable(false)]
        public double Percents { get; set; }

        /// <summary>
        /// The property name repeats the column name ADV_ON exactly, while most properties here use
        /// a different spelling from their column.
        /// </summary>
        [Field("ADV_ON", false)]
        [Loggable(true)]
        public int ADV_ON { get; set; }

        [Field("S_SUP1", false)]
        [Loggable(true)]
        public string S_Sup1 { get; set; }

        [Field("S_SUP2", false)]
        [Loggable(true)]
        public string S_Sup2 { get; set; }

        [Field("MCODE", false)]
        [Loggable(true)]
        public string MCode { get; set; }
        [Field("COMPANY_CODE", false)]
        [Loggable(true)]
        public string CompanyCode { get; set; }
        [Field("LEAVE_SCHEME", false)]
        [Loggable(true)]
        public string LeaveScheme { get; set; }
        [Field("METHOD", false)]
        [Loggable(true)]
        public string Method { get; set; }
        [Field("SELECTED", false)]
        [Loggable(true)]
        public string Selected { get; set; }
        /// <summary>
        /// Id is a string even though the name suggests a key, and like Code it is Loggable(false).
        /// </summary>
        [Field("ID", false)]
        [Loggable(false)]
        public string Id { get; set; }
        /// <summary>
        /// Level has no attribute, so it names no CODE column, like ViewTable and OrderBy.
        /// </summary>
        public string Level { get; set; }
        /// <summary>
        /// Clocks and the int flags below default to 0, so a freshly created item already holds 0
        /// in every one of them.
        /// </summary>
        [Field("CLOCKS", false)]
        [Loggable(true)]
        public int Clocks { get; set; }
        [Field("ELVFLAG", false)]
        [Loggable(true)]
        public int ElvFlag { get; set; }
        [Field("REFFLAG", false)]
        [Loggable(true)]
        public int RefFlag { get; set; }
        [Field("REASON_FLAG", false)]
        [Loggable(true)]
        public int Reason_Flag { get; set; }
        /// <summary>
        /// The date is kept as a string and nothing here parses or checks its format, whereas the
        /// related Confirm_Apply below is an int.
        /// </summary>
        [Field("CONFIRM_DATE_APPLY", false)]
        [Loggable(true)]
        public string Confirm_Date_Apply { get; set; }
        [Field("CONFIRM_APPLY", false)]
        [Loggable(true)]
        public int Confirm_Apply { get; set; }
        [Field("MONTH_APPLICABLE", false)]
        [Loggable(true)]
        public string Month_Applicable { get; set; }
        [Field("HR_ALERT", false)]
        [Loggable(true)]
        public int Hr_Alert { get; set; }

        [Field("HR_EMP_NO", false)]
        [Loggable(true)]
        public string Hr_Emp_No { get; set; }

        [Field("AUTOAPPR", false)]
        [Loggable(true)]
        public int AutoAppr { get; set; }
        [Field("ALLOW_CODE", false)]
        [Loggable(true)]
        public string Allow_Code { get; set; }
        [Field("CUSTOM_FLOW_TYPE", false)]
        [Loggable(true)]
        public string Custom_Flow_Type { get; set; }
        [Field("CDOON", false)]
        [Loggable(true)]
        public int CdoOn { get; set; }
        [Field("PERIOD_APPLY", false)]
        [Loggable(true)]
        public int Period_Apply { get; set; }
        [Field("PREVENT_APPLY", false)]
        [Loggable(true)]
        public int Prevent_Apply { get; set; }
        [Field("URGENTDY", false)]
        [Loggable(true)]
        public int UrgentDY { get; set; }
        [Field("APY_MSG", false)]
        [Loggable(true)]
        public string Apy_Msg { get; set; }
        [Field("BLOCKLVL", false)]
        [Loggable(true)]
        public int BlockLvl { get; set; }
        [Field("BLOCKLVL_FIXED", false)]
        [Loggable(true)]
        public string BlockLvl_Fixed { get; set; }
        [Field("FULL_HALF", false)]
        [Loggable(true)]
        public string Full_Half { get; set; }
        [Field("CC_REQUIRED", false)]
        [Loggable(true)]
        public string Cc_Required { get; set; }
        [Field("NATIONALITY", false)]
        [Loggable(true)]
        public string Nationality { get; set; }
        [Field("HIDE_AMPM", false)]
        [Loggable(true)]
        public string Hide_AmPm { get; set; }
        [Field("MAP_REL", false)]
        [Loggable(true)]
        public string Map_Rel { get; set; }
        [Field("SUPPDOC", false)]
        [Loggable(true)]
        public int SuppDoc { get; set; }
        [Field("NO_ALERT", false)]
        [Loggable(true)]
        public string No_Alert { get; set; }
        [Field("CHILD_LEAVE", false)]
        [Loggable(true)]
        public string Child_Leave { get; set; }
        [Field("CHILD_SELECT", false)]
        [Loggable(true)]
        public string Child_Select { get; set; }
        /// <summary>
        /// Child_Year and Child_Max_No are ints while the neighbouring Child_Max is a string; keep
        /// each type as it is, since they map to separate columns.
        /// </summary>
        [Field("CHILD_YEAR", false)]
        [Loggable(true)]
        public int Child_Year { get; set; }
        [Field("CHILD_MAX_NO", false)]
        [Loggable(true)]
        public int Child_Max_No { get; set; }
        [Field("CHILD_MAX", false)]
        [Loggable(true)]
        public string Child_Max { get; set; }
        [Field("CHILD_NATIONALITY", false)]
        [Loggable(true)]
        public string Child_Nationality { get; set; }
        [Field("CHILD_AGE_METH", false)]
        [Loggable(true)]
        public string Child_Age_Meth { get; set; }
        [Field("CONSUME_ENT", false)]
        [Loggable(true)]
        public string Consume_Ent { get; set; }
        [Field("CCEMP", false)]
        [Loggable(true)]
        public string CcEmp { get; set; }
        [Field("SUPPDOC_REMINDER", false)]
        [Loggable(true)]
        public string SuppDoc_Reminder { get; set; }
        [Field("HR_APPR", false)]
        [Loggable(true)]
        public int Hr_Appr { get; set; }
        [Field("N3CLAIM", false)]
        [Loggable(true)]
        public string N3Claim { get; set; }
        [Field("SUPPDOC2", false)]
        [Loggable(true)]
        public string SuppDoc2 { get; set; }
        [Field("JOB_SYNC", false)]
        [Loggable(true)]
        public string Job_Sync { get; set; }
        [Field("JOBNO", false)]
        [Loggable(true)]
        public string JobNo { get; set; }
        [Field("JOBSITE", false)]
        [Loggable(true)]
        public string JobSite { get; set; }
        [Field("CCEMP2", false)]
        [Loggable(true)]
        public string CcEmp2 { get; set; }
        [Field("LINK1", false)]
        [Loggable(true)]
        public string Link1 { get; set; }
        [Field("BLOCK_DATE_LEAVE", false)]
        [Loggable(true)]
        public string Block_Date_Leave { get; set; }
        [Field("DECYTD", false)]
        [Loggable(true)]
        public string DecYtd { get; set; }
        [Field("CERTAPPR", false)]
        [Loggable(true)]
        public string CertAppr { get; set; }
        /// <summary>
        /// Day is the only nullable number here; it reads null until set, so unlike PH or Clocks it
        /// can tell "unset" from 0.
        /// </summary>
        [Field("DAY", false)]
        [Loggable(true)]
        public double? Day { get; set; }
        [Field("MAXBF", false)]
        [Loggable(true)]
        public int MaxBf { get; set; }
        [Field("SATNUM", false)]
        [Loggable(true)]
        public int SatNum { get; set; }
        [Field("LEAVE_IND", false)]
        [Loggable(true)]
        public string Leave_Ind { get; set; }
        [Field("FIL", false)]
        [Loggable(true)]
        public string Fil { get; set; }
        [Field("N1CLAIM",false)]
        [Loggable(true)]
        public string N1Claim { get; set; }
        [Field("N2CLAIM",false)]
        [Loggable(true)]
        public string N2Claim { get; set; }
        [Field("ISENTITLED",false)]
        [Loggable(true)]
        public string IsEntitled { get; set; }
        [Field("VAR_BUDGET",false)]
        [Loggable(true)]
        public string Var_Budget { get; set; }
        [Field("MAX_MONTH",false)]
        [Loggable(true)]
        public int MaxMonth { get; set; }
        [Field("ATTACH_MAND",false)]
        [Loggable(true)]
        public string AttachMand { get; set; }
        [Field("CALCMETH",false)]
        [Loggable(true)]
        public string CalcMeth { get; set; }
        /// <summary>
        /// LEAVE_TYPE is separate from LEAVE_IND (Leave_Ind) and LEAVE_SCHEME (LeaveScheme); each
        /// property maps to its own column.
        /// </summary>
        [Field("LEAVE_TYPE", false)]
        [Loggable(true)]
        public string LeaveType { get; set; }


        #endregion Public Properties
    }
}
