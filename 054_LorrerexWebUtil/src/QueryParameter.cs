/*
 * Holds report and query criteria as a flat set of string properties. Each property is a plain
 * get/set over a protected field that starts as the empty string. No member parses, validates or
 * combines values. Start/end pairs, month and year parts, names and the Condition* strings are
 * stored exactly as assigned and read back unchanged. There is no method and no constructor beyond
 * the default, so the code that builds an instance fills it and the code that reads it gets those
 * values, in any order. A subclass can read or write the protected fields directly, without going
 * through the setters.
 */
using System.Web;
using System.Web.Security;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;


namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Instances share no state: every value lives in its own instance field, so separate instances
    /// never see each other's criteria.
    /// </summary>
    public class QueryParameter
    {
        #region
        /// <summary>
        /// Like every property in this class, the getter returns the field as it is, and the setter
        /// stores the assigned value without trimming or a null check. An unset property yields "",
        /// but after assigning null the getter returns null.
        /// </summary>
        public string LoginPeriod
        {
            get
            {
                return sLoginPeriod;
            }
            set
            {
                sLoginPeriod = value;
            }
        }
        /// <summary>
        /// Starting at "" lets a reader compare or concatenate the value before anything was
        /// assigned, with no null check needed.
        /// </summary>
        protected string sLoginPeriod = "";
        // End -- LoginPeriod
        #endregion

        #region
        public string Emp_Start
        {
            // Emp_Start and Emp_End are independent strings. Nothing here checks that both are set
            // or that the start sorts before the end, so the consumer must handle an empty bound.
            get
                {
                    return sEmp_Start;
                }
                set
                {
                    sEmp_Start = value;
                }
        }
        /// <summary>
        /// Kept as text, so an employee key such as "00012" keeps its leading zeros exactly as
        /// assigned.
        /// </summary>
        protected string sEmp_Start = "";
        // End -- Emp_Start
        #endregion

        #region
        public string Emp_End
        {
            get
            {
                return sEmp_End;
            }
            set
            {
                sEmp_End = value;
            }
        }
        protected string sEmp_End = "";
        // End -- Emp_End
        #endregion
        
        #region
        public string Date_Start
        {
            // Dates are kept as strings, not DateTime, so no culture or format conversion happens
            // here. A value such as "01/02/2010" is read back as exactly that text, and its
            // meaning depends on whoever parses it.
            get
            {
                return sDate_Start;
            }     
            set
            {
                sDate_Start = value;
            }
        }
        protected string sDate_Start = "";
        // End -- Date_Start
        #endregion

        #region
        public string Date_End
        {
            // Date_End is unrelated in code to Date_Start: assigning one leaves the other at its
            // previous value.
            get
            {
                return sDate_End;
            }
            set
            {
                sDate_End = value;
            }
        }
        protected string sDate_End = "";
        // End -- Date_End
        #endregion

        #region
        public string LeaveCode_Start
        {
            // LeaveCode_Start and LeaveCode_End form a start/end pair, while LeaveCode holds a
            // single value. The class keeps all three separately and never derives one from the
            // others.
            get
            {
                return sLeaveCode_Start;
            }
            set
            {
                sLeaveCode_Start = value;
            }
        }
        protected string sLeaveCode_Start = "";
        // End -- LeaveCode_Start
        #endregion

        #region
        public string LeaveCode_End
        {
            get
            {
                return sLeaveCode_End;
            }
            set
            {
                sLeaveCode_End = value;
            }
        }
        protected string sLeaveCode_End = "";
        // End -- LeaveCode_End
        #endregion

        #region
        public string LeaveCode
        {
            get
            {
                // Setting LeaveCode does not clear LeaveCode_Start or LeaveCode_End, so a consumer
                // can see both a single code and a range at once.
                return sLeaveCode;
            }
            set
            {
                sLeaveCode = value;
            }
        }
        protected string sLeaveCode = "";
        // End -- LeaveCode
        #endregion

        #region
        public string ReportType
        {
            // ReportType, ReportSortBy and ReportGroupBy are free text. No set of allowed values
            // is enforced, so any string, including "", is accepted.
            get
            {
                return sReportType;
            }
            set
            {
                sReportType = value;
            }
        }
        protected string sReportType = "";
        // End -- ReportType
        #endregion

        #region
        public string ReportSortBy
        {
            get
            {
                return sReportSortBy;
            }
            set
            {
                sReportSortBy = value;
            }
        }
        protected string sReportSortBy = "";
        // End -- ReportSortBy
        #endregion

        #region
        public string ReportGroupBy
        {
            get
            {
                return sReportGroupBy;
            }
            set
            {
                sReportGroupBy = value;
            }
        }
        protected string sReportGroupBy = "";
        // End -- ReportGroupBy
        #endregion

        #region
        public string Emp_Filter
        {
            // Emp_Filter and ConditionEmpFilter are two distinct fields; writing one leaves the
            // other unchanged.
            get
            {
                return sEmp_Filter;
            }
            set
            {
                sEmp_Filter = value;
            }
        }
        protected string sEmp_Filter = "";
        // End -- Emp_Filter
        #endregion

        #region
        public string CategoryCode
        {
            // CategoryCode and ConditionByCategoryCode are separate fields; no member copies one
            // into the other.
            get
            {
                return sCategoryCode;
            }
            set
            {
                sCategoryCode = value;
            }
        }
        protected string sCategoryCode = "";
        // End -- CategoryCode
        #endregion

        #region
        public string SectionCode
        {
            // SectionCode has a matching ConditionBySectionCode further down, held in its own
            // field and never kept in step with this one.
            get
            {
                return sSectionCode;
            }
            set
            {
                sSectionCode = value;
            }
        }
        protected string sSectionCode = "";
        // End -- SectionCode
        #endregion

        #region
        public string Month
        {
            // Month, Year and Year_ are three separate fields. Setting Year does not change
            // sYear_, and the reverse also holds.
            get
            {
                return sMonth;
            }
            set
            {
                sMonth = value;
            }
        }
        protected string sMonth = "";
        // End -- Month
        #endregion

        #region
        public string Year
        {
            get
            {
                return sYear;
            }
            set
            {
                sYear = value;
            }
        }
        protected string sYear = "";
        // End -- Year
        #endregion

        #region
        public string Year_
        {
            // Year_ reads and writes sYear_ only, so code reaching the field directly must use
            // that trailing-underscore name.
            get
            {
                return sYear_;
            }
            set
            {
                sYear_ = value;
            }
        }
        protected string sYear_ = "";
        // End -- Year_
        #endregion



        #region
        public string PeriodRange_Month_Start
        {
            // The period range is split into four strings: start month, start year, end month and
            // end year. Each is set on its own, so a consumer sees a partial range if only some
            // were assigned, and nothing checks that the end comes after the start.
            get
            {
                return sPeriodRange_Month_Start;
            }
            set
            {
                sPeriodRange_Month_Start = value;
            }
        }
        protected string sPeriodRange_Month_Start = "";
        #endregion

        #region
        /// <summary>
        /// Pairs with PeriodRange_Month_Start; the two are combined, if at all, only by the
        /// consumer.
        /// </summary>
        public string PeriodRange_Year_Start
        {
            get
            {
                return sPeriodRange_Year_Start;
            }
            set
            {
                sPeriodRange_Year_Start = value;
            }
        }
        protected string sPeriodRange_Year_Start = "";
        #endregion

        #region
        public string PeriodRange_Month_End
        {
            get
            {
                return sPeriodRange_Month_End;
            }
            set
            {
                sPeriodRange_Month_End = value;
            }
        }
        protected string sPeriodRange_Month_End = "";
        #endregion

        #region
        /// <summary>
        /// Last of the four range parts; like the others, it stays "" when never assigned.
        /// </summary>
        public string PeriodRange_Year_End
        {
            get
            {
                return sPeriodRange_Year_End;
            }
            set
            {
                sPeriodRange_Year_End = value;
            }
        }
        protected string sPeriodRange_Year_End = "";
        #endregion



        #region
        /// <summary>
        /// Period_Month and Period_Year hold a single period as a month/year pair. They are kept
        /// apart from Month, Year and the PeriodRange_* values.
        /// </summary>
        public string Period_Month
        {
            get
            {
                return sPeriod_Month;
            }
            set
            {
                sPeriod_Month = value;
            }
        }
        protected string sPeriod_Month = "";           
        #endregion

        #region
        public string Period_Year
        {
            get
            {
                return sPeriod_Year;
            }
            set
            {
                sPeriod_Year = value;
            }
        }
        protected string sPeriod_Year = "";
        #endregion



        #region
        /// <summary>
        /// Date_ is stored in sDate_, apart from Date_Start and Date_End. ConditionByDate_ further
        /// down is likewise separate from ConditionByDate.
        /// </summary>
        public string Date_
        {
            get
            {
                return sDate_;
            }
            set
            {
                sDate_ = value;
            }
        }
        protected string sDate_ = "";
        // End -- Date_
        #endregion



        #region
        public string Division
        {
            // Division holds a code and DivisionNm a name, set independently, so nothing keeps the
            // two in agreement.
            get
            {
                return sDivision;
            }
            set
            {
                sDivision = value;
            }
        }
        protected string sDivision = "";
        #endregion

        #region
        public string DivisionNm
        {
            get
            {
                return sDivisionNm;
            }
            set
            {
                sDivisionNm = value;
            }
        }
        protected string sDivisionNm = "";
        #endregion

        #region
        /// <summary>
        /// Department and DepartmentNm follow the same split as Division and DivisionNm, and
        /// ConditionByDepartmentCode is yet another independent field.
        /// </summary>
        public string Department
        {
            get
            {
                return sDepartment;
            }
            set
            {
                sDepartment = value;
            }
        }
        protected string sDepartment = "";
        #endregion

        #region
        public string DepartmentNm
        {
            get
            {
                return sDepartmentNm;
            }
            set
            {
                sDepartmentNm = value;
            }
        }
        protected string sDepartmentNm = "";
        #endregion

        #region
        /// <summary>
        /// A plain string; this class does not open or choose any connection from it.
        /// </summary>
        public string ConnectionType
        {
            get
            {
                return sConnectionType;
            }
            set
            {
                sConnectionType = value;
            }
        }
        protected string sConnectionType = "";
        // End -- ConnectionType
        #endregion



        #region
        public string ConditionByEmpName
        {
            // The Condition* properties are string holders like the rest. No member here builds
            // them from the value properties above, so each must be assigned on its own.
            get
            {
                return sConditionByEmpName;
            }
            set
            {
                sConditionByEmpName = value;
            }
        }
        protected string sConditionByEmpName = "";
        // End -- ConditionByEmpName
        #endregion

        #region
        public string ConditionByLeaveCode
        {
            get
            {
                return sConditionByLeaveCode;
            }
            set
            {
                sConditionByLeaveCode = value;
            }
        }
        protected string sConditionByLeaveCode = "";
        // End -- ConditionByLeaveCode
        #endregion

        #region
        public string ConditionByFin
        {
            get
            {
                return sConditionByFin;
            }
            set
            {
                sConditionByFin = value;
            }
        }
        protected string sConditionByFin = "";
        // End -- ConditionByFin
        #endregion

        #region
        public string ConditionByDate
        {
            get
            {
                return sConditionByDate;
            }
            set
            {
                sConditionByDate = value;
            }
        }
        protected string sConditionByDate = "";
        // End -- ConditionByDate
        #endregion

        #region
        public string ConditionApprovedState
        {
            // ConditionApprovedState has no paired value property here, so its whole content comes
            // from the caller.
            get
            {
                return sConditionApprovedState;
            }
            set
            {
                sConditionApprovedState = value;
            }
        }
        protected string sConditionApprovedState = "";
        // End -- ConditionApprovedState
        #endregion

        #region
        public string ConditionByFinYear
        {
            get
            {
                return sConditionByFinYear;
            }
            set
            {
                sConditionByFinYear = value;
            }
        }
        protected string sConditionByFinYear = "";
        // End -- ConditionByFinYear
        #endregion

        #region
        public string ConditionEmpFilter
        {
            get
            {
                return sConditionEmpFilter;
            }
            set
            {
                sConditionEmpFilter = value;
            }
        }
        protected string sConditionEmpFilter = "";
        // End -- ConditionEmpFilter
        #endregion

        #region
        public string ConditionByYear
        {
            get
            {
                return sConditionByYear;
            }
            set
            {
                sConditionByYear = value;
            }
        }
        protected string sConditionByYear = "";
        // End -- ConditionByYear
        #endregion

        #region
        public string ConditionByPeriod
        {
            // ConditionByPeriod and ConditionByPeriodRange sit beside Period_* and PeriodRange_*,
            // but reading one never reflects a change to the other.
            get
            {
                return sConditionByPeriod;
            }
            set
            {
                sConditionByPeriod = value;
            }
        }
        protected string sConditionByPeriod = "";
        // End -- ConditionByPeriod
        #endregion

        #region
        public string ConditionByPeriodRange
        {
            get
            {
                return sConditionByPeriodRange;
            }
            set
            {
                sConditionByPeriodRange = value;
            }
        }
        protected string sConditionByPeriodRange = "";
        // End -- ConditionByPeriodRange
        #endregion

        #region
        public string ConditionByDate_
        {
            get
            {
                return sConditionByDate_;
            }
            set
            {
                sConditionByDate_ = value;
            }
        }
        protected string sConditionByDate_ = "";
        // End -- ConditionByDate_
        #endregion

        #region
        public string ConditionByDepartmentCode
        {
            get
            {
                return sConditionByDepartmentCode;
            }
            set
            {
                sConditionByDepartmentCode = value;
            }
        }
        protected string sConditionByDepartmentCode = "";
        // End -- ConditionByDepartmentCode
        #endregion

        #region
        public string ConditionByCategoryCode
        {
            get
            {
                return sConditionByCategoryCode;
            }
            set
            {
                sConditionByCategoryCode = value;
            }
        }
        protected string sConditionByCategoryCode = "";
        // End -- ConditionByCategoryCode
        #endregion

        #region
        public string ConditionBySectionCode
        {
            get
            {
                return sConditionBySectionCode;
            }
            set
            {
                sConditionBySectionCode = value;
            }
        }
        protected string sConditionBySectionCode = "";
        // End -- ConditionBySectionCode
        #endregion

        #region
        public string ReportHeader
        {
            // ReportHeader and RptFormat are stored unchanged; any layout or format choice happens
            // in the code that reads them.
            get
            {
                return sReportHeader;
            }
            set
            {
                sReportHeader = value;
            }
        }
        protected string sReportHeader = "";
        // End -- ReportHeader
        #endregion

        #region
        public string RptFormat
        {
            get
            {
                return sRptFormat;
            }
            set
            {
                sRptFormat = value;
            }
        }
        protected string sRptFormat = "";
        // End -- RptFormat
        #endregion

        #region
        public string TerminationSql
        {
            // Stored and returned as the exact text assigned; this class does not build, inspect
            // or run it.
            get
            {
                return sTerminationSql;
            }
            set
            {
                sTerminationSql = value;
            }
        }
        protected string sTerminationSql = "";
        #endregion

        #region
        /// <summary>
        /// The property is spelled FirsDayOfYear while its field is sFirstDayOfYear. Code that
        /// binds by property name must use the property's spelling, and code inside a subclass must
        /// use the field's.
        /// </summary>
        public string FirsDayOfYear
        {
            get
            {
                return sFirstDayOfYear;
            }
            set
            {
                sFirstDayOfYear = value;
            }
        }
        protected string sFirstDayOfYear = "";
        #endregion

        #region
        /// <summary>
        /// LastDayOfYear and FirsDayOfYear are separate strings with no computed link to Year or
        /// Year_.
        /// </summary>
        public string LastDayOfYear
        {
            get
            {
                return sLastDayOfYear;
            }
            set
            {
                sLastDayOfYear = value;
            }
        }
        protected string sLastDayOfYear = "";
        #endregion

        #region
        /// <summary>
        /// Custom takes any string with no further structure imposed by this class.
        /// </summary>
        public string Custom
        {
            get
            {
                return sCustom;
            }
            set
            {
                sCustom = value;
            }
        }
        protected string sCustom = "";
        #endregion

        #region
        /// <summary>
        /// The property inID and its field sinID keep the lowercase first letter, so any lookup by
        /// name must match that casing exactly.
        /// </summary>
        public string inID
        {
            get
            {
                return sinID;
            }
            set
            {
                sinID = value;
            }
        }
        protected string sinID = "";
        // End -- inID
        #endregion

    }
}
