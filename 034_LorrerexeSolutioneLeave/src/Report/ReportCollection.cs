/*
 * Looks up a report class by a name string and runs it. ReportFactory scans the types compiled
 * into the executing assembly for those implementing an interface named IReport, reads each one's
 * CReportAttribute, and creates an instance of the first whose ReportName equals the requested
 * name. ReportFactoryProvider captures a DataSet, a DbConnect and an ELeaveToken at construction,
 * then hands them to whichever report GetReport resolves. QueryParameter is a separate bag of
 * string filter and display values, all starting as empty strings.
 */
using System;
using System.Data;
using System.Reflection;
using Lorrerex.DbUtil;
using System.Web.UI;

namespace Lorrerex.eSolution.eLeave.Report
{
    /// <summary>
    /// Marks an interface with an array of types; AttributeUsage limits it to interfaces, and
    /// without AllowMultiple an interface can carry it only once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class IReportAttribute : Attribute
    {
        /// <summary>
        /// Holds the same array reference passed in or assigned, so changes to that array's
        /// elements are visible through ReportList.
        /// </summary>
        private Type[] mReportList;

        public IReportAttribute(Type[] vReportList)
        {
            mReportList = vReportList;
        }

        public Type[] ReportList
        {
            get { return mReportList;}
            set { mReportList = value;}
        }
    }

    /// <summary>
    /// Gives a report class the name ReportFactory matches against; one per class because
    /// AllowMultiple is left false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CReportAttribute : Attribute
    {
        /// <summary>
        /// Compared with == in ReturnReport, so matching is ordinal and case-sensitive: a lookup
        /// for "leave" does not find "Leave".
        /// </summary>
        private string _ReportName;

        public CReportAttribute(string vReportName)
        {
            _ReportName = vReportName;
        }

        public string ReportName
        {
            get { return _ReportName; }
            set { _ReportName = value; }
        }
    }

    /// <summary>
    /// Creates a new report object on every call; nothing is cached between lookups.
    /// </summary>
    public class ReportFactory
    {
        /// <summary>
        /// Returns a new instance of the matching class, or null when no scanned type's ReportName
        /// equals reportName.
        /// </summary>
        public IReport ReturnReport(string reportName)
        {
            IReport ReportGenerator = null;
            CReportAttribute _CRAttri;
            // Only the assembly holding this code is searched, so report classes compiled into
            // other assemblies are never found.
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            Type[] types = executingAssembly.GetTypes();

            // Types are checked in the order GetTypes returns them, which that call does not
            // define, so if two classes share a ReportName either may be chosen.
            foreach (Type type in types)
            {
                // GetInterface matches by simple name, so any interface called IReport qualifies
                // whatever its namespace.
                if (type.GetInterface("IReport") != null)
                {
                    // This overload of GetCustomAttribute also searches base classes, so a
                    // subclass with no attribute of its own takes its base class's ReportName.
                    _CRAttri = (CReportAttribute)Attribute.GetCustomAttribute(type, typeof(CReportAttribute));
                    string _className = _CRAttri.ReportName;
                    if (_className == reportName)
                    {
                        // CreateInstance with only a type calls the public parameterless
                        // constructor, so every report class must have one or this call throws.
                        ReportGenerator = (IReport)Activator.CreateInstance(type);
                        // Stops at the first match; later types are not examined.
                        break;
                    }
                }
            }
            return ReportGenerator;
        }
    }

    /// <summary>
    /// Binds one data set, connection and token to any number of GetReport calls, each of which may
    /// resolve a different report.
    /// </summary>
    public class ReportFactoryProvider
    {
        /// <summary>
        /// Passed by ref to each report, so a report that assigns a new DataSet to its parameter
        /// replaces this field for later calls, while the caller's own variable is left unchanged.
        /// </summary>
        private DataSet ds;
        private DbConnect dbConn;
        private ELeaveToken eLeaveToken;

        /// <summary>
        /// The ref parameters are only read here and their references copied into fields; the
        /// caller's variables are not reassigned by this constructor.
        /// </summary>
        public ReportFactoryProvider(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLvToken)
        {
            ds = dataSet;
            dbConn = dbConnect;
            eLeaveToken = eLvToken;
        }

        /// <summary>
        /// Resolves reportName through a new ReportFactory and at once runs the result with the
        /// stored data set, connection and token.
        /// </summary>
        public void GetReport(string reportName)
        {
            ReportFactory rf = new ReportFactory();
            IReport report = rf.ReturnReport(reportName);
            // Because ds and dbConn are fields passed by ref, anything the report assigns to them
            // stays in this provider.
            report.Report(ref ds, ref dbConn, eLeaveToken);
        }
    }

    /// <summary>
    /// Plain holder of report filter values with get/set pass-throughs; no property validates,
    /// trims or converts what is stored.
    /// </summary>
    public class QueryParameter
    {
        #region Class Fields
        /// <summary>
        /// Every string field starts as string.Empty, so a property never set reads as an empty
        /// string rather than null; a setter can still store null.
        /// </summary>
        protected string sLoginPeriod = string.Empty;
        protected string sEmp_Start = string.Empty;
        protected string sEmp_End = string.Empty;
        protected string sDate_Start = string.Empty;
        protected string sDate_End = string.Empty;
        protected string sLeaveCode_Start = string.Empty;
        protected string sLeaveCode_End = string.Empty;
        protected string sLeaveCode = string.Empty;
        protected string sLeaveCodeText = string.Empty;
        protected string sReportType = string.Empty;
        protected string sReportSortBy = string.Empty;
        protected string sReportGroupBy = string.Empty;
        protected string sEmp_Filter = string.Empty;
        protected string sCategoryCode = string.Empty;
        protected string sSectionCode = string.Empty;
        protected string sMonth = string.Empty;
        protected string sYear = string.Empty;
        /// <summary>
        /// Kept apart from sYear; the two are read and written through separate properties, Year
        /// and Year_.
        /// </summary>
        protected string sYear_ = string.Empty;
        protected string sPeriodRange_Month_Start = string.Empty;
        protected string sPeriodRange_Year_Start = string.Empty;
        protected string sPeriodRange_Month_End = string.Empty;
        protected string sPeriodRange_Year_End = string.Empty;
        protected string sPeriod_Month = string.Empty;
        protected string sPeriod_Year = string.Empty;
        protected string sDate_ = string.Empty;
        protected string sDivision = string.Empty;
        protected string sDepartment = string.Empty;
        protected string sDivisionNm = string.Empty;
        protected string sDepartmentNm = string.Empty;
        protected string sConnectionType = string.Empty;
        protected string sFirstDayOfYear = string.Empty;
        protected string sLastDayOfYear = string.Empty;
        protected string sCustom = string.Empty;
        protected string sinID = string.Empty;
        /// <summary>
        /// Starts false until ShowToClear is set.
        /// </summary>
        protected bool bShowToClear = false;
        protected string sConditionByEmpName = string.Empty;
        protected string sConditionByLeaveCode = string.Empty;
        protected string sConditionByFin = string.Empty;
        protected string sConditionByDate = string.Empty;
        protected string sConditionApprovedState = string.Empty;
        protected string sConditionByFinYear = string.Empty;
        protected string sConditionEmpFilter = string.Empty;
        protected string sConditionByYear = string.Empty;
        protected string sConditionByPeriod = string.Empty;
        /// <summary>
        /// The ConditionBy fields are stored exactly as given; any quoting or escaping of their
        /// text has to happen before they are set.
        /// </summary>
        protected string sConditionByPeriodRange = string.Empty;
        protected string sConditionByDate_ = string.Empty;
        protected string sConditionByDepartmentCode = string.Empty;
        protected string sConditionByCategoryCode = string.Empty;
        protected string sConditionBySectionCode = string.Empty;
        protected string sRptFormat = string.Empty;
        /// <summary>
        /// Held as ordinary text like every other field; the class does not read, combine or run
        /// it.
        /// </summary>
        protected string sTerminationSql = string.Empty;
        protected string sReportHeader = string.Empty;
        #endregion

        #region Public Properties
        public string LoginPeriod
        {
            get { return sLoginPeriod; }
            set { sLoginPeriod = value; }
        }
        public string Emp_Start
        {
            get { return sEmp_Start; }
            set { sEmp_Start = value; }
        }
        public string Emp_End
        {
            get { return sEmp_End; }
            set { sEmp_End = value; }
        }
        public string Date_Start
        {
            get { return sDate_Start; }
            set { sDate_Start = value; }
        }
        public string Date_End
        {
            get { return sDate_End; }
            set { sDate_End = value; }
        }
        public string LeaveCode_Start
        {
            get { return sLeaveCode_Start; }
            set { sLeaveCode_Start = value; }
        }
        public string LeaveCode_End
        {
            get { return sLeaveCode_End; }
            set { sLeaveCode_End = value; }
        }
        public string ReportType
        {
            get { return sReportType; }
            set { sReportType = value; }
        }
        public string ReportSortBy
        {
            get { return sReportSortBy; }
            set { sReportSortBy = value; }
        }
        public string ReportGroupBy
        {
            get { return sReportGroupBy; }
            set { sReportGroupBy = value; }
        }
        public string Emp_Filter
        {
            get { return sEmp_Filter; }
            set { sEmp_Filter = value; }
        }
        public string CategoryCode
        {
            get { return sCategoryCode; }
            set { sCategoryCode = value; }
        }
        public string SectionCode
        {
            get { return sSectionCode; }
            set { sSectionCode = value; }
        }
        public string Month
        {
            get { return sMonth; }
            set { sMonth = value; }
        }
        public string Year
        {
            get { return sYear; }
            set { sYear = value; }
        }
        public string Year_
        {
            get { return sYear_; }
            set { sYear_ = value; }
        }
        public string PeriodRange_Month_Start
        {
            get { return sPeriodRange_Month_Start; }
            set { sPeriodRange_Month_Start = value; }
        }
        public string PeriodRange_Year_Start
        {
            get { return sPeriodRange_Year_Start; }
            set { sPeriodRange_Year_Start = value; }
        }
        public string PeriodRange_Month_End
        {
            get { return sPeriodRange_Month_End; }
            set { sPeriodRange_Month_End = value; }
        }
        public string PeriodRange_Year_End
        {
            get { return sPeriodRange_Year_End; }
            set { sPeriodRange_Year_End = value; }
        }
        public string Period_Month
        {
            get { return sPeriod_Month; }
            set { sPeriod_Month = value; }
        }
        public string Period_Year
        {
            get { return sPeriod_Year; }
            set { sPeriod_Year = value; }
        }
        public string Date_
        {
            get { return sDate_; }
            set { sDate_ = value; }
        }
        public string Division
        {
            get { return sDivision; }
            set { sDivision = value; }
        }
        public string DivisionNm
        {
            get { return sDivisionNm; }
            set { sDivisionNm = value; }
        }
        public string Department
        {
            get { return sDepartment; }
            set { sDepartment = value; }
        }
        public string DepartmentNm
        {
            get { return sDepartmentNm; }
            set { sDepartmentNm = value; }
        }
        public string ConnectionType
        {
            get { return sConnectionType; }
            set { sConnectionType = value; }
        }
        public string ConditionByEmpName
        {
            get { return sConditionByEmpName; }
            set { sConditionByEmpName = value; }
        }
        public string ConditionByLeaveCode
        {
            get { return sConditionByLeaveCode; }
            set { sConditionByLeaveCode = value; }
        }
        public string ConditionByFin
        {
            get { return sConditionByFin; }
            set { sConditionByFin = value; }
        }
        public string ConditionByDate
        {
            get { return sConditionByDate; }
            set { sConditionByDate = value; }
        }
        public string ConditionApprovedState
        {
            get { return sConditionApprovedState; }
            set { sConditionApprovedState = value; }
        }
        public string ConditionByFinYear
        {
            get { return sConditionByFinYear; }
            set { sConditionByFinYear = value; }
        }
        public string ConditionEmpFilter
        {
            get { return sConditionEmpFilter; }
            set { sConditionEmpFilter = value; }
        }
        public string ConditionByYear
        {
            get { return sConditionByYear; }
            set { sConditionByYear = value; }
        }
        public string ConditionByPeriod
        {
            get { return sConditionByPeriod; }
            set { sConditionByPeriod = value; }
        }
        public string ConditionByPeriodRange
        {
            get { return sConditionByPeriodRange; }
            set { sConditionByPeriodRange = value; }
        }
        public string ConditionByDate_
        {
            get { return sConditionByDate_; }
            set { sConditionByDate_ = value; }
        }
        public string ConditionByDepartmentCode
        {
            get { return sConditionByDepartmentCode; }
            set { sConditionByDepartmentCode = value; }
        }
        public string ConditionByCategoryCode
        {
            get { return sConditionByCategoryCode; }
            set { sConditionByCategoryCode = value; }
        }
        public string ConditionBySectionCode
        {
            get { return sConditionBySectionCode; }
            set { sConditionBySectionCode = value; }
        }
        public string ReportHeader
        {
            get { return sReportHeader; }
            set { sReportHeader = value; }
        }
        public string LeaveCode
        {
            get { return sLeaveCode; }
            set { sLeaveCode = value; }
        }
        public string LeaveCodeText
        {
            get { return sLeaveCodeText; }
            set { sLeaveCodeText = value; }
        }
        public string RptFormat
        {
            get { return sRptFormat; }
            set { sRptFormat = value; }
        }
        public string TerminationSql
        {
            get { return sTerminationSql; }
            set { sTerminationSql = value; }
        }
        /// <summary>
        /// Reads and writes sFirstDayOfYear; the property name differs from the field name, so
        /// search by the field when tracing uses.
        /// </summary>
        public string FirsDayOfYear
        {
            get { return sFirstDayOfYear; }
            set { sFirstDayOfYear = value; }
        }
        public string LastDayOfYear
        {
            get { return sLastDayOfYear; }
            set { sLastDayOfYear = value; }
        }
        public string Custom
        {
            get { return sCustom; }
            set { sCustom = value; }
        }
        /// <summary>
        /// Backed by sinID, which like the other strings defaults to empty.
        /// </summary>
        public string inID
        {
            get { return sinID; }
            set { sinID = value; }
        }
        /// <summary>
        /// The only non-string value in the class; it reads as false until set.
        /// </summary>
        public bool ShowToClear
        {
            get { return bShowToClear; }
            set { bShowToClear = value; }
        }
        #endregion
    }
}
