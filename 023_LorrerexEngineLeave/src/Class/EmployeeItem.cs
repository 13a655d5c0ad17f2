/*
 * Maps a row of the EMPLOYEE table onto an object through Data attributes, one property per
 * column. The last seven properties have no attribute and only hold what other code assigns. Apart
 * from DayWorkPerWeek, every property is a string, dates included.
 */
namespace Lorrerex.Engine.Leave.Class
{
    [Data.TableAttribute("EMPLOYEE")]
    public class EmployeeItem
    {
        [Data.FieldAttribute("CATEGORY_CODE", false)]
        public string CategoryCode { get; set; }

        /// <summary>
        /// ChildMaxDay is held as a string, while DayWorkPerWeek just below is the only double in
        /// the record.
        /// </summary>
        [Data.FieldAttribute("CHILD_MAX_DAY", false)]
        public string ChildMaxDay { get; set; }

        [Data.FieldAttribute("CHKLVREP", false)]
        public string ChkLvRep { get; set; }

        [Data.FieldAttribute("COMPANY_CODE", false)]
        public string CompanyCode { get; set; }

        [Data.FieldAttribute("COST_CENTRE_CODE", false)]
        public string CostCentreCode { get; set; }

        [Data.FieldAttribute("DAY_WORK_PERWEEK", false)]
        public double DayWorkPerWeek { get; set; }

        [Data.FieldAttribute("DEPARTMENT_CODE", false)]
        public string DepartmentCode { get; set; }

        [Data.FieldAttribute("DIVISION_CODE", false)]
        public string DivisionCode { get; set; }
        
        [Data.FieldAttribute("EMAIL_AC_NO", false)]
        public string EmailAcNo { get; set; }

        /// <summary>
        /// EMP_NO, EMP_NAME and EMP_ALIAS are the three fields whose second FieldAttribute argument
        /// is true; every other mapped column here passes false.
        /// </summary>
        [Data.FieldAttribute("EMP_NO", true)]
        public string EmpNo { get; set; }

        [Data.FieldAttribute("EMP_NAME", true)]
        public string EmpName { get; set; }

        [Data.FieldAttribute("EMP_ALIAS", true)]
        public string EmpAlias { get; set; }

        [Data.FieldAttribute("ENT_METHOD", false)]
        public string EntMethod { get; set; }

        /// <summary>
        /// ConfirmOnDate, HiredDate, ChangeDate and TerminationDate are all strings, so nothing
        /// here checks their format or their order.
        /// </summary>
        [Data.FieldAttribute("CONFIRM_ON_DATE", false)]
        public string ConfirmOnDate { get; set; }

        [Data.FieldAttribute("HIRED_DATE", false)]
        public string HiredDate { get; set; }

        [Data.FieldAttribute("JOB_GRADE_CODE", false)]
        public string JobGradeCode { get; set; }

        /// <summary>
        /// LeaveScheme and OldLvScheme further down are separate columns, so setting one does not
        /// touch the other.
        /// </summary>
        [Data.FieldAttribute("LEAVE_SCHEME", false)]
        public string LeaveScheme { get; set; }

        [Data.FieldAttribute("CHANGE_DATE", false)]
        public string ChangeDate { get; set; }

        [Data.FieldAttribute("MARITAL_STATUS", false)]
        public string MaritalStatus { get; set; }

        [Data.FieldAttribute("NATIONAL_CODE", false)]
        public string NationalCode { get; set; }

        /// <summary>
        /// The QUERYRP and CHKLVREP column names are also mapped by SetupItem, but there they are
        /// read from the SETUP table, so the two pairs of values are independent.
        /// </summary>
        [Data.FieldAttribute("QUERYRP", false)]
        public string QueryRp { get; set; }

        [Data.FieldAttribute("SECTION_CODE", false)]
        public string SectionCode { get; set; }

        [Data.FieldAttribute("SEX", false)]
        public string Sex { get; set; }

        /// <summary>
        /// The five supervisor codes share their column names, SUPERVISOR_CODE to SUPERVISOR_CODE5,
        /// with the five supervisor groups in EmpleaveItem. They are held here per employee.
        /// </summary>
        [Data.FieldAttribute("SUPERVISOR_CODE", false)]
        public string SupervisorCode { get; set; }

        [Data.FieldAttribute("SUPERVISOR_CODE2", false)]
        public string SupervisorCode2 { get; set; }

        [Data.FieldAttribute("SUPERVISOR_CODE3", false)]
        public string SupervisorCode3 { get; set; }

        [Data.FieldAttribute("SUPERVISOR_CODE4", false)]
        public string SupervisorCode4 { get; set; }

        [Data.FieldAttribute("SUPERVISOR_CODE5", false)]
        public string SupervisorCode5 { get; set; }

        /// <summary>
        /// The five supervisor-list columns sit beside the five supervisor codes, one list for each
        /// level.
        /// </summary>
        [Data.FieldAttribute("SUPERVISOR_LIST", false)]
        public string SupervisorList { get; set; }

        [Data.FieldAttribute("SUPERVISOR_LIST2", false)]
        public string SupervisorList2 { get; set; }

        [Data.FieldAttribute("SUPERVISOR_LIST3", false)]
        public string SupervisorList3 { get; set; }

        [Data.FieldAttribute("SUPERVISOR_LIST4", false)]
        public string SupervisorList4 { get; set; }

        [Data.FieldAttribute("SUPERVISOR_LIST5", false)]
        public string SupervisorList5 { get; set; }

        [Data.FieldAttribute("TERMINATION_DATE", false)]
        public string TerminationDate { get; set; }

        [Data.FieldAttribute("OLD_LVSCHEME", false)]
        public string OldLvScheme { get; set; }

        /// <summary>
        /// From here on the properties carry no FieldAttribute, so the attribute ties them to no
        /// EMPLOYEE column. Their values come only from code that sets them.
        /// </summary>
        public string EntpGrp1 { get; set; }

        public string EntpGrp2 { get; set; }

        public string CatMapField { get; set; }

        public string DeptMapField { get; set; }
        
        public string ECalDeptField { get; set; }

        public string SectAppLvFld { get; set; }
        
        public string AdvMapField { get; set; }
    }
}
