/*
 * Carries one employee's record as a serializable set of string properties, each backed by a
 * protected field that subclasses can reach directly. Of the 38 properties, 23 carry Field,
 * Description and Loggable attributes that name a column and a label, and the class has a Table
 * attribute naming EMPLOYEE; the other 15 have no attributes. PrepareForUpdate is the one method
 * with logic: it fills a fixed group of properties with a marker string. Dates are held as strings
 * rather than DateTime, so no date format is enforced here.
 */
namespace Lorrerex.eSolution.Class
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [Serializable, Description("Employee Table"), Table("EMPLOYEE")]
    public class EmpItem
    {
        /// <summary>
        /// Every field starts null, and no constructor or setter checks, trims or converts what is
        /// stored.
        /// </summary>
        protected string sId;
        protected string sEmpNo;
        protected string sEmpName;
        protected string sEmpAlias;
        protected string sDepartmentCode;
        protected string sOccupationCode;
        protected string sJobGradeCode;
        /// <summary>
        /// HiredDate, TerminatedDate and DOB are kept as text; parsing them and choosing a format
        /// are left to whoever reads them.
        /// </summary>
        protected string sHiredDate;
        protected string sTerminatedDate;
        protected string sSupervisorCode;
        protected string sSupervisorCode2;
        protected string sSupervisorCode3;
        protected string sSupervisorCode4;
        protected string sSupervisorCode5;
        protected string sStin;
        protected string sStin2;
        protected string sStin3;
        protected string sStin4;
        protected string sStin5;
        protected string sETrainingRole;
        protected string sBatchNo;
        protected string sDOB;
        protected string sEmailAcNo;
        protected string sCompanyCode;
        protected string sNewIC;
        protected string sBranchCode;
        protected string sMobilePhone;
        protected string sWinId;
        protected string sApplyStp;
        protected string sCheckLvRep;
        protected string sQueryRp;
        protected string sQueryRp2;
        protected string sCat;
        protected string sEntryGroup;
        protected string sSupRel;
        protected string sEntryQuery;
        protected string sHidCal;
        protected string sAssignTo;

        /// <summary>
        /// Leaves every property null, for callers that fill the record through the setters.
        /// </summary>
        public EmpItem()
        {
        }

        /// <summary>
        /// Sets only the number, name and alias, through the properties, and leaves all the rest
        /// null; EmpItemList.AddItem builds its entries this way.
        /// </summary>
        public EmpItem(string sEmpNo, string sEmpName, string sEmpAlias)
        {
            this.EmpNo = sEmpNo;
            this.EmpName = sEmpName;
            this.EmpAlias = sEmpAlias;
        }

        public void PrepareForUpdate()
        {
            this.EmpName = "DoNotUpdate";
            this.EmpAlias = "DoNotUpdate";
            this.DepartmentCode = "DoNotUpdate";
            this.OccupationCode = "DoNotUpdate";
            this.HiredDate = "DoNotUpdate";
            this.SupervisorCode = "DoNotUpdate";
            this.SupervisorCode2 = "DoNotUpdate";
            this.SupervisorCode3 = "DoNotUpdate";
            this.SupervisorCode4 = "DoNotUpdate";
            this.SupervisorCode5 = "DoNotUpdate";
            this.Stin = "DoNotUpdate";
            this.Stin2 = "DoNotUpdate";
            this.Stin3 = "DoNotUpdate";
            this.Stin4 = "DoNotUpdate";
            this.Stin5 = "DoNotUpdate";
            this.ETrainingRole = "DoNotUpdate";
        }

        /// <summary>
        /// Id has no attribute and is separate from EmpNo; the three-argument constructor does not
        /// set it.
        /// </summary>
        public string Id
        {
            get
            {
                return this.sId;
            }
            set
            {
                this.sId = value;
            }
        }

        public string EmpNo
        {
            get
            {
                return this.sEmpNo;
            }
            set
            {
                this.sEmpNo = value;
            }
        }

        public string EmpName
        {
            get
            {
                return this.sEmpName;
            }
            set
            {
                this.sEmpName = value;
            }
        }

        public string EmpAlias
        {
            get
            {
                return this.sEmpAlias;
            }
            set
            {
                this.sEmpAlias = value;
            }
        }

        public string DepartmentCode
        {
            get
            {
                return this.sDepartmentCode;
            }
            set
            {
                this.sDepartmentCode = value;
            }
        }

        public string OccupationCode
        {
            get
            {
                return this.sOccupationCode;
            }
            set
            {
                this.sOccupationCode = value;
            }
        }

        public string JobGradeCode
        {
            get
            {
                return this.sJobGradeCode;
            }
            set
            {
                this.sJobGradeCode = value;
            }
        }

        public string HiredDate
        {
            get
            {
                return this.sHiredDate;
            }
            set
            {
                this.sHiredDate = value;
            }
        }

        /// <summary>
        /// Maps to column STIN with the label "Standin Supervisor1". Stin2 to Stin5 follow the same
        /// pattern with their own numbered columns and labels, and PrepareForUpdate resets all
        /// five.
        /// </summary>
        [Description("Standin Supervisor1"), Loggable(true), Field("STIN", false)]
        public string Stin
        {
            get
            {
                return this.sStin;
            }
            set
            {
                this.sStin = value;
            }
        }

        [Loggable(true), Field("STIN2", false), Description("Standin Supervisor2")]
        public string Stin2
        {
            get
            {
                return this.sStin2;
            }
            set
            {
                this.sStin2 = value;
            }
        }

        [Field("STIN3", false), Description("Standin Supervisor3"), Loggable(true)]
        public string Stin3
        {
            get
            {
                return this.sStin3;
            }
            set
            {
                this.sStin3 = value;
            }
        }

        [Loggable(true), Field("STIN4", false), Description("Standin Supervisor4")]
        public string Stin4
        {
            get
            {
                return this.sStin4;
            }
            set
            {
                this.sStin4 = value;
            }
        }

        [Loggable(true), Field("STIN5", false), Description("Standin Supervisor5")]
        public string Stin5
        {
            get
            {
                return this.sStin5;
            }
            set
            {
                this.sStin5 = value;
            }
        }

        /// <summary>
        /// Maps to column SUPERVISOR_CODE with no digit, while the later slots add 2 to 5;
        /// PrepareForUpdate resets all five.
        /// </summary>
        [Field("SUPERVISOR_CODE", false), Description("Supervisor1"), Loggable(true)]
        public string SupervisorCode
        {
            get
            {
                return this.sSupervisorCode;
            }
            set
            {
                this.sSupervisorCode = value;
            }
        }

        [Loggable(true), Field("SUPERVISOR_CODE2", false), Description("Supervisor2")]
        public string SupervisorCode2
        {
            get
            {
                return this.sSupervisorCode2;
            }
            set
            {
                this.sSupervisorCode2 = value;
            }
        }

        [Field("SUPERVISOR_CODE3", false), Description("Supervisor3"), Loggable(true)]
        public string SupervisorCode3
        {
            get
            {
                return this.sSupervisorCode3;
            }
            set
            {
                this.sSupervisorCode3 = value;
            }
        }

        [Loggable(true), Description("Supervisor4"), Field("SUPERVISOR_CODE4", false)]
        public string SupervisorCode4
        {
            get
            {
                return this.sSupervisorCode4;
            }
            set
            {
                this.sSupervisorCode4 = value;
            }
        }

        [Loggable(true), Description("Supervisor5"), Field("SUPERVISOR_CODE5", false)]
        public string SupervisorCode5
        {
            get
            {
                return this.sSupervisorCode5;
            }
            set
            {
                this.sSupervisorCode5 = value;
            }
        }

        /// <summary>
        /// Has no attribute but is still one of the properties PrepareForUpdate resets, unlike
        /// JobGradeCode, TerminatedDate and BatchNo.
        /// </summary>
        public string ETrainingRole
        {
            get
            {
                return this.sETrainingRole;
            }
            set
            {
                this.sETrainingRole = value;
            }
        }

        public string TerminatedDate
        {
            get
            {
                return this.sTerminatedDate;
            }
            set
            {
                this.sTerminatedDate = value;
            }
        }

        public string BatchNo
        {
            get
            {
                return this.sBatchNo;
            }
            set
            {
                this.sBatchNo = value;
            }
        }

        public string DOB
        {
            get
            {
                return this.sDOB;
            }
            set
            {
                this.sDOB = value;
            }
        }

        /// <summary>
        /// The column is EMAIL_AC_NO; the value is stored as given, with no format check.
        /// </summary>
        [Description("Email Address"), Field("EMAIL_AC_NO", false), Loggable(true)]
        public string EmailAcNo
        {
            get
            {
                return this.sEmailAcNo;
            }
            set
            {
                this.sEmailAcNo = value;
            }
        }

        public string CompanyCode
        {
            get
            {
                return this.sCompanyCode;
            }
            set
            {
                this.sCompanyCode = value;
            }
        }

        public string NewIC
        {
            get
            {
                return this.sNewIC;
            }
            set
            {
                this.sNewIC = value;
            }
        }

        public string BranchCode
        {
            get
            {
                return this.sBranchCode;
            }
            set
            {
                this.sBranchCode = value;
            }
        }

        [Description("Mobile No"), Loggable(true), Field("MOBILE_PHONE", false)]
        public string MobilePhone
        {
            get
            {
                return this.sMobilePhone;
            }
            set
            {
                this.sMobilePhone = value;
            }
        }

        /// <summary>
        /// Maps to column WIN_ID with the label "AD ID".
        /// </summary>
        [Field("WIN_ID", false), Description("AD ID"), Loggable(true)]
        public string WinId
        {
            get
            {
                return this.sWinId;
            }
            set
            {
                this.sWinId = value;
            }
        }

        /// <summary>
        /// Maps to column APPLYSTP. Its label, "Member Of Entry Group", does not echo the property
        /// name, and it is a different property from EntryGroup below.
        /// </summary>
        [Field("APPLYSTP", false), Description("Member Of Entry Group"), Loggable(true)]
        public string ApplyStp
        {
            get
            {
                return this.sApplyStp;
            }
            set
            {
                this.sApplyStp = value;
            }
        }

        /// <summary>
        /// Maps to column CHKLVREP and is labelled "Calendar View", not after the property.
        /// </summary>
        [Description("Calendar View"), Field("CHKLVREP", false), Loggable(true)]
        public string CheckLvRep
        {
            get
            {
                return this.sCheckLvRep;
            }
            set
            {
                this.sCheckLvRep = value;
            }
        }

        /// <summary>
        /// QueryRp and QueryRp2 map to QUERYRP and QUERYRP2, labelled "Query" and "RPT Query".
        /// </summary>
        [Field("QUERYRP", false), Description("Query"), Loggable(true)]
        public string QueryRp
        {
            get
            {
                return this.sQueryRp;
            }
            set
            {
                this.sQueryRp = value;
            }
        }

        [Loggable(true), Description("RPT Query"), Field("QUERYRP2", false)]
        public string QueryRp2
        {
            get
            {
                return this.sQueryRp2;
            }
            set
            {
                this.sQueryRp2 = value;
            }
        }

        /// <summary>
        /// Maps to column ENTRY_GROUP with the label "Entry Officer"; it is distinct from ApplyStp
        /// and EntryQuery.
        /// </summary>
        [Description("Entry Officer"), Loggable(true), Field("ENTRY_GROUP", false)]
        public string EntryGroup
        {
            get
            {
                return this.sEntryGroup;
            }
            set
            {
                this.sEntryGroup = value;
            }
        }

        /// <summary>
        /// Maps to column CAT with the label "Super Account".
        /// </summary>
        [Loggable(true), Description("Super Account"), Field("CAT", false)]
        public string Cat
        {
            get
            {
                return this.sCat;
            }
            set
            {
                this.sCat = value;
            }
        }

        /// <summary>
        /// Maps to column SUPREL with the label "Relationship".
        /// </summary>
        [Field("SUPREL", false), Loggable(true), Description("Relationship")]
        public string SupRel
        {
            get
            {
                return this.sSupRel;
            }
            set
            {
                this.sSupRel = value;
            }
        }

        [Field("ENTRY_QUERY", false), Description("Entry Query"), Loggable(true)]
        public string EntryQuery
        {
            get
            {
                return this.sEntryQuery;
            }
            set
            {
                this.sEntryQuery = value;
            }
        }

        /// <summary>
        /// Maps to column LEAVE_HID_CAL, which carries a prefix that the property name lacks.
        /// </summary>
        [Loggable(true), Description("Hide Cal"), Field("LEAVE_HID_CAL", false)]
        public string HidCal
        {
            get
            {
                return this.sHidCal;
            }
            set
            {
                this.sHidCal = value;
            }
        }

        /// <summary>
        /// Maps to column SUBCODE; neither the property name nor the label "Assign To" matches the
        /// column.
        /// </summary>
        [Loggable(true), Description("Assign To"), Field("SUBCODE", false)]
        public string AssignTo
        {
            get
            {
                return this.sAssignTo;
            }
            set
            {
                this.sAssignTo = value;
            }
        }
    }
}
