/*
 * Holds the shared lookup tables and string constants that the rest of the solution compares
 * against and shows. On one side are short stored codes; on the other are column names, role names
 * or English status text. Apart from the constructor, every member is static or const. The
 * dictionaries and the list are built once, when the class is first touched, and are then shared
 * by all code in the process. Several tables pair with a nested constant group holding the same
 * codes, such as ApprovalStatus with ApprovalStatusText and Role with Roles, so a constant can be
 * used directly as a dictionary key. The one method, GetStatusText, maps an approval code plus an
 * optional stage number to a word without using any table.
 */
namespace Lorrerex.Solution.Shared
{
    using System;
    using System.Collections.Generic;
    using Lorrerex.Solution.Language;

    /// <summary>
    /// Derives from the shared base resource class and adds only static data, so an instance
    /// carries nothing beyond what the base provides. All field initializers run in the type
    /// initializer. If one throws, every later access to the class fails with a
    /// TypeInitializationException; for example, a collection initializer that adds the same key
    /// twice throws this way.
    /// </summary>
    public class Resource : Lorrerex.Shared.Resource
    {
        /// <summary>
        /// Two opaque values kept as text; nothing in this class reads, splits or transforms them.
        /// Because it is a List and not a constant, its contents can change at run time, and any
        /// change is seen by all code in the process.
        /// </summary>
        public static List<string> AdsPText = new List<string> { "xfFLpZboU6n0tb14qLRHeqo06TcximksJqQj6+C5K3M%3d", "nnv2k4kbFByHIxWdY2prXlGdOOx+i3HgsZ1NkTsA2DE%3d" };
        /// <summary>
        /// Maps a code-category key to a base word. It has the same 71 keys, in the same order, as
        /// CodeComplete2, and many keys equal CodeCategory constants, e.g. CodeCategory.Department
        /// is "DEP". Values are not unique: both "GRD" and "OVL" give "GRADE", so the map cannot be
        /// reversed to a single key. The indexer is case-sensitive and throws KeyNotFoundException
        /// for an absent key such as "dep"; TryGetValue avoids the exception.
        /// </summary>
        public static Dictionary<string, string> CodeComplete1 = new Dictionary<string, string> {
            { "ACH", "ACHIEVEMENT" },
            { "AWD", "AWARD" },
            { "BEF", "BENEFIT" },
            { "BEN", "BENEFIT_SCHEME" },
            { "BLT", "BLOOD_TYPE" },
            { "BRH", "BRANCH" },
            { "CAT", "CATEGORY" },
            { "CLS", "CLASSIFICATION" },
            { "COB", "COUNTRY_OF_BIRTH" },
            { "COM", "COMPANY" },
            { "COU", "INSTITUTE" },
            { "CST", "COST_CENTRE" },
            { "CTY", "CITIZEN" },
            { "CUR", "CURRENCY" },
            { "DEP", "DEPARTMENT" },
            { "DIV", "DIVISION" },
            { "EDU", "EDUCATION" },
            { "EPC", "EP_TYPE" },
            { "ESS", "EMPLOYEE_STATUS" },
            { "FIL", "FILING" },
            { "FND", "FUND" },
            { "GRD", "GRADE" },
            { "HOB", "HOBBY" },
            { "HOL", "HOLDER" },
            { "INS", "INSURANCE" },
            { "JOB", "JOB_GRADE" },
            { "LAN", "SPOKEN" },
            { "LEA", "LEAVE" },
            { "LOC", "LOCATION" },
            { "LSC", "LEAVE_SCHEME" },
            { "LVL", "LEVEL" },
            { "MAJ", "MAJOR" },
            { "MAS", "MARITAL_STATUS" },
            { "MED", "MEDICAL" },
            { "NAT", "NATIONAL" },
            { "OCU", "OCCUPATION" },
            { "OVL", "GRADE" },
            { "PCL", "PLAN_CLASS" },
            { "PRJ", "PROJECT" },
            { "PRO", "PROGRESSION" },
            { "RAC", "RACE" },
            { "RE", "RELATIONSHIP" },
            { "REA", "RESIGN" },
            { "REL", "RELIGION" },
            { "SAL", "SALARY" },
            { "SEC", "SECTION" },
            { "SEX", "SEX_TITLE" },
            { "SKL", "SKILL" },
            { "STA", "STATUS" },
            { "SVS", "SERVICE_GRADE" },
            { "TEN", "TENURE_SERV" },
            { "TER", "REASON_TERMINATE" },
            { "TYE", "TYPE" },
            { "WRI", "WRITTEN" },
            { "ADS", "ADDRESS" },
            { "CPF", "PROFILE" },
            { "DAI", "DAILY_RATE" },
            { "DIA", "DIAGNOSIS" },
            { "FEA", "FESTIVAL" },
            { "FMS", "SEX" },
            { "GR#", "SHIFT" },
            { "HOS", "HOSPITAL" },
            { "LEV", "FUND_LEVY" },
            { "ORG", "ORGANIZATION" },
            { "OTF", "OVERTIME_RATE" },
            { "PAT", "PAY_TYPE" },
            { "PRF", "PRORATE_FORMULA" },
            { "REG", "REGION" },
            { "SUJ", "SUBJECT" },
            { "UPF", "USER_PROFILE" },
            { "XMO", "CROSS_MONTH" },
        };
        /// <summary>
        /// Gives the column name for each key of CodeComplete1. Most values are the CodeComplete1
        /// word plus "_CODE": "DEP" gives DEPARTMENT there and DEPARTMENT_CODE here. Several are
        /// not. "LVL" gives JOBLEVEL, "SAL" gives SALARY_SCALE and "OVL" gives OVERALL_GRADE_CODE,
        /// while "RE" and "LEV" keep the bare word. A value must therefore be read from this table,
        /// not built by adding a suffix. "SEX" and "FMS" both give SEX_CODE.
        /// </summary>
        public static Dictionary<string, string> CodeComplete2 = new Dictionary<string, string> {
            { "ACH", "ACHIEVEMENT_CODE" },
            { "AWD", "AWARD_CODE" },
            { "BEF", "BENEFIT_CODE" },
            { "BEN", "BENEFIT_SCHEME_CODE" },
            { "BLT", "BLOOD_TYPE_CODE" },
            { "BRH", "BRANCH_CODE" },
            { "CAT", "CATEGORY_CODE" },
            { "CLS", "CLASSIFICATION_CODE" },
            { "COB", "COUNTRY_OF_BIRTH_CODE" },
            { "COM", "COMPANY_CODE" },
            { "COU", "INSTITUTE_CODE" },
            { "CST", "COST_CENTRE_CODE" },
            { "CTY", "CITIZEN_CODE" },
            { "CUR", "CURRENCY_CODE" },
            { "DEP", "DEPARTMENT_CODE" },
            { "DIV", "DIVISION_CODE" },
            { "EDU", "EDUCATION_CODE" },
            { "EPC", "EP_TYPE_CODE" },
            { "ESS", "EMPLOYEE_STATUS_CODE" },
            { "FIL", "FILING_CODE" },
            { "FND", "FUND_CODE" },
            { "GRD", "GRADE_CODE" },
            { "HOB", "HOBBY_CODE" },
            { "HOL", "HOLDER_CODE" },
            { "INS", "INSURANCE_CODE" },
            { "JOB", "JOB_GRADE_CODE" },
            { "LAN", "SPOKEN_CODE" },
            { "LEA", "LEAVE_CODE" },
            { "LOC", "LOCATION_CODE" },
            { "LSC", "LEAVE_SCHEME_CODE" },
            { "LVL", "JOBLEVEL" },
            { "MAJ", "MAJOR_CODE" },
            { "MAS", "MARITAL_STATUS_CODE" },
            { "MED", "MEDICAL_CODE" },
            { "NAT", "NATIONAL_CODE" },
            { "OCU", "OCCUPATION_CODE" },
            { "OVL", "OVERALL_GRADE_CODE" },
            { "PCL", "PLAN_CLASS_CODE" },
            { "PRJ", "PROJECT_CODE" },
            { "PRO", "PROGRESSION_CODE" },
            { "RAC", "RACE_CODE" },
            { "RE", "RELATIONSHIP" },
            { "REA", "RESIGN_CODE" },
            { "REL", "RELIGION_CODE" },
            { "SAL", "SALARY_SCALE" },
            { "SEC", "SECTION_CODE" },
            { "SEX", "SEX_CODE" },
            { "SKL", "SKILL_CODE" },
            { "STA", "STATUS_CODE" },
            { "SVS", "SERVICE_GRADE_CODE" },
            { "TEN", "TENURE_SERV_CODE" },
            { "TER", "REASON_TERMINATE_CODE" },
            { "TYE", "TYPE_CODE" },
            { "WRI", "WRITTEN_CODE" },
            { "ADS", "ADDRESS_CODE" },
            { "CPF", "PROFILE_CODE" },
            { "DAI", "DAILY_RATE_CODE" },
            { "DIA", "DIAGNOSIS_CODE" },
            { "FEA", "FESTIVAL_CODE" },
            { "FMS", "SEX_CODE" },
            { "GR#", "SHIFT_CODE" },
            { "HOS", "HOSPITAL_CODE" },
            { "LEV", "FUND_LEVY" },
            { "ORG", "ORGANIZATION_CODE" },
            { "OTF", "OVERTIME_RATE_CODE" },
            { "PAT", "PAY_TYPE_CODE" },
            { "PRF", "PRORATE_FORMULA_CODE" },
            { "REG", "REGION_CODE" },
            { "SUJ", "SUBJECT_CODE" },
            { "UPF", "USER_PROFILE_CODE" },
            { "XMO", "CROSS_MONTH_CODE" },
        };
        /// <summary>
        /// Maps the 19 codes that name employee grouping fields to employee column names. EmpField
        /// holds several of the same names; for example, EmpField.Department equals the value for
        /// "DEP". EmpCodesKey is the reverse of this table, so an entry added here needs a matching
        /// entry there to round-trip.
        /// </summary>
        public static Dictionary<string, string> EmpCodes = new Dictionary<string, string> {
            { "BRH", "BRANCH_CODE" },
            { "CAT", "CATEGORY_CODE" },
            { "CLS", "CLASSIFICATION_CODE" },
            { "COM", "COMPANY_CODE" },
            { "CST", "COST_CENTRE_CODE" },
            { "DEP", "DEPARTMENT_CODE" },
            { "DIV", "DIVISION_CODE" },
            { "JOB", "JOB_GRADE_CODE" },
            { "LSC", "LEAVE_SCHEME" },
            { "LOC", "LOCATION_CODE" },
            { "NAT", "NATIONAL_CODE" },
            { "OCU", "OCCUPATION_CODE" },
            { "RAC", "RACE_CODE" },
            { "REL", "RELIGION_CODE" },
            { "SEC", "SECTION_CODE" },
            { "WGP", "WORKGROUP" },
            { "PTN", "PATTERN_CODE" },
            { "PGR", "PAY_GROUP" },
            { "PGT", "PAY_TYPE" },
        };
        /// <summary>
        /// Reverse of EmpCodes: each of its 19 pairs appears here flipped, plus "COMPANYCODE",
        /// which also leads to "COM". Because of that extra key this table has 20 entries. Looking
        /// "COMPANYCODE" up here and the result back up in EmpCodes gives "COMPANY_CODE", not the
        /// spelling first looked up.
        /// </summary>
        public static Dictionary<string, string> EmpCodesKey = new Dictionary<string, string> {
            { "BRANCH_CODE", "BRH" },
            { "CATEGORY_CODE", "CAT" },
            { "CLASSIFICATION_CODE", "CLS" },
            { "COMPANYCODE", "COM" },
            { "COMPANY_CODE", "COM" },
            { "COST_CENTRE_CODE", "CST" },
            { "DEPARTMENT_CODE", "DEP" },
            { "DIVISION_CODE", "DIV" },
            { "JOB_GRADE_CODE", "JOB" },
            { "LEAVE_SCHEME", "LSC" },
            { "LOCATION_CODE", "LOC" },
            { "NATIONAL_CODE", "NAT" },
            { "OCCUPATION_CODE", "OCU" },
            { "RACE_CODE", "RAC" },
            { "RELIGION_CODE", "REL" },
            { "SECTION_CODE", "SEC" },
            { "WORKGROUP", "WGP" },
            { "PATTERN_CODE", "PTN" },
            { "PAY_GROUP", "PGR" },
            { "PAY_TYPE", "PGT" },
        };
        /// <summary>
        /// Display names for role keys. Its seven keys are exactly the seven Role constants, so
        /// Roles[Role.StandInSupervisor] gives "StandIn Supervisor".
        /// </summary>
        public static Dictionary<string, string> Roles = new Dictionary<string, string> {
            { "emp", "Employee" },
            { "sup", "Supervisor" },
            { "ssup", "StandIn Supervisor" },
            { "entry", "Entry Officer" },
            { "hr", "HR" },
            { "admin", "Administrator" },
            { "viewer", "Viewer" },
        };
        /// <summary>
        /// Each key maps to itself. The keys are the two Cycle constants, "E" and "M", followed by
        /// the digit strings "1" to "5", so ContainsKey works as a membership test for these seven
        /// values.
        /// </summary>
        public static Dictionary<string, string> Cycles = new Dictionary<string, string> {
            { "E", "E" },
            { "M", "M" },
            { "1", "1" },
            { "2", "2" },
            { "3", "3" },
            { "4", "4" },
            { "5", "5" },
        };
        /// <summary>
        /// Display text for each PayrollServiceStatus code, plus an empty key so a blank status can
        /// be looked up without an exception. Here "A" means Completed, whereas ApprovalStatusText
        /// gives Approved for it, so the table must match the kind of status being shown.
        /// </summary>
        public static Dictionary<string, string> PayrollServiceStatusText = new Dictionary<string, string> {
            { "", "" },
            { "P", "Pending" },
            { "A", "Completed" },
            { "C", "Cancelled" },
            { "G", "Progress" },
            { "E", "Error" },
        };
        /// <summary>
        /// Display text for approval codes; every ApprovalStatus constant is a key here. "M" and
        /// "MP" are separate keys, and lookup is by whole string, so "MP" never resolves through
        /// "M". The empty key lets a record with no status show as blank instead of raising
        /// KeyNotFoundException. For "P", GetStatusText may give a different word depending on the
        /// stage.
        /// </summary>
        public static Dictionary<string, string> ApprovalStatusText = new Dictionary<string, string> {
            { "", "" },
            { "B", "Blank" },
            { "P", "Pending" },
            { "A", "Approved" },
            { "R", "Rejected" },
            { "W", "Withdrawn" },
            { "C", "Cancelled" },
            { "D", "Deleted" },
            { "K", "Acknowledged with agree" },
            { "N", "Acknowledged with disagree" },
            { "MP", "Moderation progress" },
            { "M", "Moderation completed" }
        };
        /// <summary>
        /// Keyed by the single-letter TerminationStatus codes. It shares its three texts with
        /// SqlTerminationStatuses, so a code in one scheme can be matched to the other through its
        /// text: "R" and "RE" both give "Resigned".
        /// </summary>
        public static Dictionary<string, string> AdsTerminationStatuses = new Dictionary<string, string> {
            { "T", "Terminated" },
            { "R", "Resigned" },
            { "F", "Active" },
        };
        /// <summary>
        /// Two-letter counterpart of AdsTerminationStatuses, keyed by the Sql constants in
        /// TerminationStatus; the Active code is "AC" here but "F" there.
        /// </summary>
        public static Dictionary<string, string> SqlTerminationStatuses = new Dictionary<string, string> {
            { "TD", "Terminated" },
            { "RE", "Resigned" },
            { "AC", "Active" },
        };
        /// <summary>
        /// Same six pairs as PayrollServiceStatusText, keyed by the ReportStatus constants. The two
        /// are separate dictionary objects, so changing one at run time leaves the other as it was.
        /// </summary>
        public static Dictionary<string, string> ReportStatusText = new Dictionary<string, string> {
            { "", "" },
            { "P", "Pending" },
            { "A", "Completed" },
            { "C", "Cancelled" },
            { "G", "Progress" },
            { "E", "Error" },
        };

        /// <summary>
        /// Turns an approval code into a word; stage refines only the pending case. ("P", 0) gives
        /// "Pending", ("P", 1) "Recommended" and ("P", 2) "Verified", while ("P", null) and ("P",
        /// 3) both reach the default and give "PendingFor". "R" and "A" ignore stage. Any other
        /// code, including null, "W" or lower-case "p", matches no case and returns an empty
        /// string. The method therefore covers far fewer codes than ApprovalStatusText.
        /// </summary>
        public static string GetStatusText(string status, int? stage)
        {
            switch (status)
            {
                case "P"://Pending
                    // Switching on int? matches a constant case only when the value is present and
                    // equal to it; a null stage matches none of them and goes to default.
                    switch (stage)
                    {
                        case 0:
                            return "Pending";
                        case 1:
                            return "Recommended";
                        case 2:
                            return "Verified";
                        // Catches null and every stage outside 0 to 2, including negative numbers.
                        default:
                            return "PendingFor";
                    }
                case "R":
                    return "Rejected";
                case "A":
                    return "Approved";
            }

            // Reached only when status matched none of the three cases. Every branch of the inner
            // switch returns, so "P" never gets here.
            return "";
        }

        /// <summary>
        /// Constants are copied into calling assemblies when those compile, so a changed const
        /// value in this class takes effect elsewhere only after those assemblies are rebuilt.
        /// </summary>
        public const string NameSpace = "Lorrerex.Solution";
        public const string CookiePageThemeKey = "eSolution_CookiePageTheme";

        /// <summary>
        /// Like the other nested structs here, it serves only as a named group of constants. It has
        /// no fields, so an instance would carry nothing.
        /// </summary>
        public struct ActiveStatus
        {
            public const string Active = "A"; public const string InActive = "I";
        }

        /// <summary>
        /// Upper-case action words. Action2 spells many of the same words in Pascal case, and
        /// ordinary string equality is case-sensitive, so "APPROVE" and "Approve" do not match. A
        /// value must be compared against the group it came from.
        /// </summary>
        public struct Action
        {
            public const string Insert = "INSERT"; public const string Update = "UPDATE";
            public const string Delete = "DELETE";
            /// <summary>
            /// RejectApproved is a separate value, not a combination of Reject and Approve, so a
            /// check for "REJECT" alone does not match it.
            /// </summary>
            public const string Approve = "APPROVE"; public const string Reject = "REJECT"; public const string RejectApproved = "REJECTAPPROVED";
            public const string Save = "SAVE"; public const string Submit = "SUBMIT"; public const string ReSubmit = "RESUBMIT";
            public const string Cancel = "CANCEL"; public const string Withdraw = "WITHDRAW";
            public const string Search = "SEARCH"; public const string Sort = "SORT";
            public const string View = "VIEW";
        }

        /// <summary>
        /// Pascal-case action names. Reset and Request exist only in this group, while Insert,
        /// Update, Delete, Search and Sort exist only in Action.
        /// </summary>
        public struct Action2
        {
            public const string View = "View";
            public const string Save = "Save";
            public const string Submit = "Submit";
            public const string ReSubmit = "ReSubmit";
            public const string Approve = "Approve";
            public const string Reject = "Reject";
            public const string RejectApproved = "RejectApproved";
            public const string Cancel = "Cancel";
            public const string Withdraw = "Withdraw";
            public const string Reset = "Reset";
            public const string Request = "Request";
        }

        /// <summary>
        /// Fixed captions for one mobile app; AppleText below has the same two member names, so
        /// code picking a platform can use Approve or View from either group.
        /// </summary>
        public struct AndroidText
        {
            public const string Approve = "Open Android App to Approve"; public const string View = "Open Android App to View";
        }

        public struct AppleText
        {
            public const string Approve = "Open IOS App to Approve"; public const string View = "Open IOS App to View";
        }

        public struct ApprovalMethod
        {
            public const string MasterFlow = "MASTER";
            public const string TransactionFlow = "TRANS";
        }

        /// <summary>
        /// One- or two-letter approval codes, all of them keys of ApprovalStatusText. Moderated is
        /// "M" and ModerationOnProgress is "MP", so only a whole-string comparison keeps them
        /// apart.
        /// </summary>
        public struct ApprovalStatus
        {
            public const string Blank = "B"; public const string Pending = "P"; public const string Approved = "A"; public const string Rejected = "R";
            public const string AcknowledgedAgree = "K"; public const string AcknowledgedDisAgree = "N";
            public const string Withdraw = "W"; public const string Cancel = "C"; public const string Deleted = "D";
            public const string Moderated = "M";
            public const string ModerationOnProgress = "MP";
        }

        /// <summary>
        /// Members are numbered from 1, so default(AuditKey) is 0 and matches no named member;
        /// Enum.IsDefined returns false for it.
        /// </summary>
        public enum AuditKey { Key1 = 1, Key2, Key3 }

        /// <summary>
        /// Mixed lower and camel case; matching is exact, so "thisweek" is not equal to ThisWeek.
        /// </summary>
        public struct BoardCategory
        {
            public const string Announce = "announce"; public const string Employee = "employee";
            public const string Submit = "submit"; public const string Pending = "pending";
            public const string ThisWeek = "thisWeek"; public const string NextWeek = "nextWeek";
        }

        public struct CcType
        {
            public const string Apply = "Apply"; public const string Approve = "Approve";
        }

        public struct ChartMethod
        {
            public const string Excel = "Excel"; public const string JavaScript = "JavaScript";
        }

        /// <summary>
        /// Integers 1 to 6 with no zero, so an int left at its default value matches no chart type.
        /// </summary>
        public struct ChartType
        {
            public const int Line = 1; public const int Radar = 2; public const int Bar = 3; public const int Doughnut = 4; public const int Pie = 5; public const int PolarArea = 6;
        }

        /// <summary>
        /// Short category codes, each of three characters or fewer. Many equal keys of
        /// CodeComplete1 and CodeComplete2, but the member names here can differ from the words in
        /// those tables. Country is "CTY", which they map to CITIZEN. Resign is "TER", which they
        /// map to REASON_TERMINATE, while "REA" maps to RESIGN. Read the tables, not these names,
        /// to find a column.
        /// </summary>
        public struct CodeCategory
        {
            public const string Department = "DEP"; public const string CostCentre = "CST"; public const string LeaveCode = "LEA";
            public const string LeaveScheme = "LSC"; public const string Booking = "WBC";
            public const string WorkGroup = "WGP";
            public const string Pattern = "PTN";
            public const string Occupation = "OCU"; public const string JobLevel = "LVL"; public const string JobGrade = "JOB";
            public const string Company = "COM"; public const string CompanyJobHistory = "CO1"; public const string Category = "CAT"; public const string Categories = "CTG"; public const string Section = "SEC"; public const string Location = "LOC";
            public const string Nationality = "NAT"; public const string Race = "RAC"; public const string Benefit = "BEF"; public const string Country = "CTY";
            public const string Religion = "REL"; public const string GenderTitle = "SEX"; public const string Module = "MDL"; public const string Module2 = "MOD"; public const string Email = "EMT";
            /// <summary>
            /// Relationship is a two-letter code, "RE"; it is also a key in both CodeComplete
            /// tables, where it maps to RELATIONSHIP in each.
            /// </summary>
            public const string Relationship = "RE"; public const string SpouseJob = "SOU";
            public const string Branch = "BRH"; public const string Division = "DIV";
            public const string Classification = "CLS";
            public const string MaritalStatus = "MAS"; public const string Language = "LAN"; public const string Hobby = "HOB";
            public const string Fund = "FND";
            public const string PassHolder = "HOL";
            public const string EPass = "EPC";
            public const string Progression = "PRO";
            public const string SalaryRange = "SAL";
            public const string AppraisalGrade = "OVL";
            public const string AppraisalCode = "GRD";
            public const string Criteria = "FIL";
            public const string JobRating = "JRA";
            public const string GradeCode = "GRP";
            public const string BloodType = "BLT";
            public const string State = "PRV";

            public const string ApprovalGroup = "_AG";
            /// <summary>
            /// PayGroup and PayType equal the EmpCodes keys for PAY_GROUP and PAY_TYPE.
            /// </summary>
            public const string PayGroup = "PGR"; public const string PayType = "PGT";
            public const string EntWritten = "WRI";
            public const string EntBirthCountry = "COB";
            public const string Offence = "OFN"; public const string Action = "ACT";

            public const string DegreeType = "DEG"; public const string Grade = "GR1"; public const string Result = "RES"; public const string CourseCode = "ED";
            public const string Sponsor = "SPO";
            public const string OldLeaveScheme = "LVY";
            public const string AppraisalScheme = "APR";
            public const string AppraisalResult = "ART";
            public const string AppraisalHeader = "APH";
            public const string AppraisalRank = "RN1";
            public const string CompanyMapping = "CMP";
            public const string EmpProfile = "EPF";
            public const string Achievement = "ACH";
            public const string Award = "AWD";
            public const string AccidentType = "TYE";
            public const string Site = "SIE";
            public const string AccidentCause = "CAU";
            public const string BodyPart = "BOD";
            public const string Agent = "AGE";
            public const string Asset = "AST";
            public const string Insurance = "INS";
            public const string WcType = "WCT";
            public const string PlanClass = "PCL";
            public const string Resign = "TER";
            public const string MedicalReturnType = "RET";
            public const string MedicalHic = "HIC";
            public const string Illness = "ILL";
            public const string NationalServiceStatus = "NST";
            public const string NationalServiceVocation = "VOC";
            public const string NationalServiceType = "TPE";
            public const string NationalServiceRank = "RNK";
            public const string NationalServiceRating = "RAT";
            public const string NationalServiceUnit = "UNI";
            public const string Project = "PRJ";
            public const string ProjectStatus = "STA";
            public const string Vaccination = "VAC";
            public const string JobHistoryReason = "REA";
            public const string MembershipStatus = "MST";
            public const string TrainingType = "TTY";
            public const string EmploymentStatus = "ESS";
            public const string ServiceGrade = "SVS";
            public const string TenureService = "TEN";
            public const string Unit = "UNT";
            public const string Currency = "CUR";
            public const string Qualification = "EDU";
            public const string School = "COU";
            public const string Major = "MAJ";
            public const string Skill = "SKL";
            public const string LanguageRating = "LRA";
            public const string NationalService = "NSI";
            public const string Employment = "EMC";
            public const string ApplicationSource = "ADV";
            public const string DrivingLicense = "LIC";
            public const string InterviewStatusReason = "IRE";
            public const string IdCategory = "IDS";
            public const string MerReason = "RRE";
            public const string Rig = "RIG";
            public const string Crew = "CRW";
            public const string Shift = "SHF";
            public const string CourseProvider = "PDR";
            public const string CertifiedBy = "CBY";
            public const string ProjectType = "PRT";
            public const string BenefitScheme = "BEN";
            public const string Claim = "CLM";
            public const string Family = "FAM";
            public const string ClaimCode = "MED";
            public const string SubClaim = "SUB";
            public const string Template = "TEM";
            public const string Range = "RAG";
            public const string TravelType = "TTT";
            public const string TravelRequest = "REQ";
            public const string TravelExpense = "EXP";
            public const string ScanLocation = "SLC";
            public const string MapDayHour = "MDH";
            public const string CutOffQuery = "COQ";
            public const string GoogleCalendar = "GCA";
            public const string AnswerMapCode = "FQA";

            /// <summary>
            /// From here to the end of the group, each code is a key in CodeComplete1 and
            /// CodeComplete2; for example, PayrollShift "GR#" maps to SHIFT and SHIFT_CODE.
            /// </summary>
            public const string Address = "ADS";
            public const string CpfProfile = "CPF";
            public const string DailyRate = "DAI";
            public const string Diagnosis = "DIA";
            public const string Festival = "FEA";
            public const string Gender = "FMS";
            public const string PayrollShift = "GR#";
            public const string Hospital = "HOS";
            public const string FundLevy = "LEV";
            public const string Organization = "ORG";
            public const string OvertimeRate = "OTF";
            /// <summary>
            /// Paytype ("PAT") and PayType ("PGT") have names differing only in letter case but
            /// hold different codes. "PAT" is the key used in the CodeComplete tables, and "PGT"
            /// the one used in EmpCodes.
            /// </summary>
            public const string Paytype = "PAT";
            public const string ProrateFormula = "PRF";
            public const string Region = "REG";
            public const string Subject = "SUJ";
            public const string UserProfile = "UPF";
            public const string CrossMonth = "XMO";

        }

        /// <summary>
        /// Values are short names, not control class names: RadioButton is "Radio", TableRow is
        /// "Row" and TableColumn is "Column".
        /// </summary>
        public struct ControlTypes
        {
            public const string TableRow = "Row"; public const string Label = "Label"; public const string RadioButton = "Radio"; public const string TextBox = "TextBox"; public const string DropDownList = "DropDownList"; public const string DivTag = "Div"; public const string GridView = "GridView"; public const string TableColumn = "Column"; public const string UiDatePicker = "UiDatePicker";
        }

        /// <summary>
        /// Both codes are also keys of Cycles, which adds the digit strings "1" to "5" beside them.
        /// </summary>
        public struct Cycle
        {
            public const string EndMonth = "E"; public const string MidMonth = "M";
        }

        /// <summary>
        /// Html is upper-case "HTML" while the others are lower case, so comparisons must use the
        /// exact casing.
        /// </summary>
        public struct DashboardType
        {
            public const string Html = "HTML"; public const string Page = "page"; public const string Box = "box";
            public const string CountBox = "cbox";
        }

        /// <summary>
        /// Employee column names. All of them except EmpNo, EmpName and NewIc also appear as values
        /// in EmpCodes; for example, PayType "PAY_TYPE" is EmpCodes["PGT"].
        /// </summary>
        public struct EmpField
        {
            public const string EmpNo = "EMP_NO"; public const string EmpName = "EMP_NAME";
            public const string Company = "COMPANY_CODE"; public const string Branch = "BRANCH_CODE"; public const string Division = "DIVISION_CODE";
            public const string Department = "DEPARTMENT_CODE"; public const string Section = "SECTION_CODE"; public const string Category = "CATEGORY_CODE"; public const string CostCentre = "COST_CENTRE_CODE"; public const string Location = "LOCATION_CODE"; public const string JobGrade = "JOB_GRADE_CODE";
            public const string Classification = "CLASSIFICATION_CODE"; public const string Occupation = "OCCUPATION_CODE"; 
            public const string PayType = "PAY_TYPE"; public const string NewIc = "NEW_IC";
        }

        /// <summary>
        /// Modes are the digit strings "1" to "4", not integers, so they compare equal only to
        /// strings.
        /// </summary>
        public struct EmpSearchMode
        {
            public const string Multiple = "1"; public const string Single = "2"; public const string DialogSingle = "3"; public const string DialogMultiple = "4";
        }

        /// <summary>
        /// Combined names such as AdfServicePayrollLogin are separate values, not built from their
        /// parts, so each must be matched whole.
        /// </summary>
        public struct LoginMethod
        {
            public const string LoginPage = "LoginPage"; public const string PayrollLogin = "PayrollLogin"; public const string MobileLogin = "MobileLogin"; public const string AppLogin = "AppLogin"; public const string ApplicantLogin = "ApplicantLogin";
            public const string AdSignOn = "AdSignOn"; public const string AdAuthenticate = "AdAuthenticate"; public const string AdfService = "AdfService";
            public const string AdAuthenticatePayrollLogin = "AdAuthenticatePayrollLogin"; public const string AdfServicePayrollLogin = "AdfServicePayrollLogin";
            public const string AdfServiceAppLogin = "AdfServiceAppLogin";
            public const string OpenIdPayrollLogin = "OpenIdPayrollLogin";
            public const string SingPass = "SingPass";
            public const string SingPassPayrollLogin = "SingPassPayrollLogin";
            public const string Link = "Link"; public const string Switch = "Switch"; public const string Fail = "Fail";
        }

        public struct Maintain
        {
            public const string OldSolutionName = "eSolution"; public const string TimeSolutionName = "TimeSolution";
            /// <summary>
            /// LogPath starts with "~/", an application-relative form that System.IO does not
            /// resolve, so it has to be mapped to a physical path before file calls. The date
            /// format gives a fixed-width stamp: year, month and day, a space, then 24-hour hour,
            /// minutes and seconds. Because of this, the text order of two stamps matches their
            /// time order.
            /// </summary>
            public const string LogPath = "~/Maintain/Log/Check"; public const string LogFileDateFormat = "yyyyMMdd HHmmss";
        }

        public struct Marital
        {
            public const string Married = "M"; public const string Single = "S";
        }

        /// <summary>
        /// Module names, compared as exact strings. CasualLabor and CasualLabour are distinct
        /// values, and so are Claim and Claims. EPayroll is "ePayroll" and Eea is "EEA", so a
        /// value's casing can differ from its member name.
        /// </summary>
        public struct Modules
        {
            public const string Address = "Address"; public const string Allocation = "Allocation"; public const string Appraisal = "Appraisal"; public const string Attendance = "Attendance";
            public const string Billing = "Billing"; public const string Booking = "Booking";
            public const string Calendar = "Calendar"; public const string CasualLabor = "CasualLabor"; public const string CasualLabour = "CasualLabour";
            public const string Cert = "Cert"; public const string Claim = "Claim"; public const string Client = "Client"; public const string CodingGuideline = "CodingGuideline"; public const string Crew = "Crew";
            public const string DutyRoster = "DutyRoster"; public const string Edp = "Edp";
            public const string Iso = "Iso"; public const string IsoFile = "IsoFile"; public const string Employee = "Employee"; public const string EPayroll = "ePayroll"; public const string Form = "Form"; public const string Flow = "Flow";
            public const string Hris = "Hris";
            public const string Iras = "Iras";
            public const string Job = "Job"; public const string JobSheet = "JobSheet";
            public const string Leave = "Leave";
            public const string Meal = "Meal"; public const string Module = "Module";
            public const string OrgChart = "OrgChart";
            public const string Payroll = "Payroll"; public const string PaySlip = "PaySlip";
            public const string Recruit = "Recruit";
            public const string Scanner = "Scanner"; public const string Shared = "Shared"; public const string SmsService = "SmsService"; public const string Support = "Support"; public const string System = "System";
            public const string Training = "Training"; public const string Transfer = "Transfer"; public const string Travel = "Travel"; public const string TimeSheet = "TimeSheet";
            public const string Uniform = "Uniform";
            public const string Visitor = "Visitor";
            public const string TP8 = "TP8";
            public const string Eea = "EEA";
            public const string Claims = "Claims";
            public const string Document = "Document";
            public const string WorkSheet = "WorkSheet";

        }

        public struct Nationality
        {
            public const string Singapore = "Sing";
        }

        public struct Page
        {
            public const string ChangePassword = "changePassword"; public const string Report = "report";
        }

        public struct PasswordType
        {
            public const string Primary = "Primary"; public const string Secondary = "Secondary";
        }

        /// <summary>
        /// Same five codes as ReportStatus; the display text for them is in
        /// PayrollServiceStatusText.
        /// </summary>
        public struct PayrollServiceStatus
        {
            public const string Pending = "P"; public const string Completed = "A"; public const string Cancelled = "C"; public const string Progress = "G";
            public const string Error = "E";
        }

        /// <summary>
        /// Opaque values kept only as text; nothing in this class reads or interprets them.
        /// </summary>
        public struct PText
        {
            public const string Maintain = "TIYQM2N4e2PQLzd7wGR62Q%3d%3d";
            public const string Maintain2 = "juDWKXJbAWhj9vJoLc7Bi3AMojXZMbqJyAhSfmtd9NU%3d";
            public const string Maintain3 = "tZUzGw1cwkMiaa7vXefhaB9vHXUsgeUKzMVK1S1e4j4%3d";
            public const string Maintain4 = "%2fzJSi%2fhGjpJz1S5o4B3AcDug5VUKkYrtHv7Zq5jAYok%3d";

            public const string Admin = "Fs3ILifBjbz3PkekddavUQY7dRFPorwPW7V3vtAy9YE%3d";
            public const string Attachment = "k7J0YOMIXiyka5OpkmgaM6lsgos9vQlLcTPM+QoCR7s%3d";
        }

        /// <summary>
        /// Mostly string markers, but NotEqualAutoinc is an int, so it cannot be compared with the
        /// others as a string without conversion.
        /// </summary>
        public struct QueryValueType
        {
            public const string Blank = "_Blank"; public const string NotBlank = "_NotBlank"; public const string BlankNone = "_BlankNone";
            public const string OneNull = "OneNull"; public const int NotEqualAutoinc = -999;
            public const string NeedApproval = "NeedApproval"; public const string Approved = "Approved"; public const string NotApproved = "NotApproved";
            public const string NotExtendedNull = "NotExtendedNull"; public const string Extended = "Extended";
            public const string Blank1Null = "Blank1Null";
            public const string System = "_System_";
        }

        /// <summary>
        /// Lower-case "link" and "switch", whereas LoginMethod.Link and LoginMethod.Switch are
        /// "Link" and "Switch"; the pairs are not equal under ordinal comparison.
        /// </summary>
        public struct RedirectAction
        {
            public const string Link = "link"; public const string Switch = "switch";
        }

        public struct Relationship
        {
            public const string Child = "Child"; public const string Son = "Son"; public const string Daughter = "Daughter"; public const string Spouse = "Spouse";
        }

        public struct ReportChart
        {
            public const string Report = "report"; public const string Chart = "chart"; public const string DashBoard = "dashboard";
        }

        public struct ReportMode
        {
            public const string Instant = "instant"; public const string Service = "service";
        }

        public struct ReportStatus
        {
            public const string Pending = "P"; public const string Completed = "A"; public const string Cancelled = "C"; public const string Progress = "G";
            public const string Error = "E";
        }

        /// <summary>
        /// Lower-case keys of Roles. StandInSupervisor "ssup" contains Supervisor "sup", so only a
        /// whole-string comparison tells them apart.
        /// </summary>
        public struct Role
        {
            public const string Admin = "admin"; public const string Hr = "hr"; public const string Supervisor = "sup"; public const string StandInSupervisor = "ssup";
            public const string Employee = "emp"; public const string EntryOfficer = "entry"; public const string Viewer = "viewer";
        }

        public struct Separator
        {
            public const string AuthToken = "-sp-";
        }

        public struct SetupCodes
        {
            public const string EmpSearchCode = "emp_search_setup";
        }

        public struct Sex
        {
            /// <summary>
            /// Male is "M", the same as Marital.Married, so a bare "M" does not show which group it
            /// came from.
            /// </summary>
            public const string Male = "M"; public const string Female = "F"; public const string Both = "B";
        }

        public struct SmsProvider
        {
            public const string OneWaySms = "OneWaySms";
        }

        public struct SolutionVersion
        {
            public const string TimeSolution3 = "TimeSolution3";
        }

        /// <summary>
        /// Single-letter submit codes where case matters. ReSave is "V" and ReSubmit is "v", and
        /// Plan is "L" and RePlan is "l", so a case-insensitive comparison would merge each pair.
        /// </summary>
        public struct SubmitType
        {
            public const string Save = "S"; public const string ReSave = "V"; public const string New = ""; public const string ReSubmit = "v"; public const string Withdraw = "W"; public const string Cancel = "C";
            public const string Plan = "L"; public const string RePlan = "l";
            public const string Activate = "T";

        }

        public struct SubmitTypeText
        {
            public const string Cancellation = "Cancellation";
        }

        /// <summary>
        /// Keys of AdsTerminationStatuses (single letters) and SqlTerminationStatuses (two
        /// letters); Active is "F" in one scheme and "AC" in the other.
        /// </summary>
        public struct TerminationStatus
        {
            public const string AdsTerminated = "T"; public const string AdsResigned = "R"; public const string AdsActive = "F";
            public const string SqlTerminated = "TD"; public const string SqlResigned = "RE"; public const string SqlActive = "AC";
        }

        public struct TwoFactorMethod
        {
            public const string Sms = "sms"; public const string Mail = "mail"; public const string Google = "gkey";
        }

        /// <summary>
        /// Link captions; ApproveDirect and RejectDirect are separate full sentences, not Approve
        /// with an added word.
        /// </summary>
        public struct UrlText
        {
            public const string Acknowledge = "Please click here to acknowledge"; public const string Approve = "Please click here to approve";
            public const string View = "Please click here to view";
            public const string ClickHere = "Click Here";

            public const string ApproveDirect = "Please click here to approve directly";
            public const string RejectDirect = "Please click here to reject directly";
        }

        /// <summary>
        /// Calls the base constructor with no arguments. Inside this namespace the bare name
        /// Resource refers to this class, and the base has to be written as
        /// Lorrerex.Shared.Resource.
        /// </summary>
        public Resource() : base()
        {
        }
    }
}
