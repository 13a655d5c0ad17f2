/*
 * Links each CodeCategory enum member to two things: the short category value kept in the
 * constants below, and a readable label. GetCategory returns the constant and
 * GetCategoryDescription returns the label, through two separate switches that share nothing. A
 * CodeCategory member therefore needs a case in each switch. Without one, that method returns
 * string.Empty rather than throwing. The constants are public, so callers can also use a value
 * directly without going through the enum.
 */
using System;
using System.Web;

namespace Lorrerex.eSolution.Class {
  /// <summary>
  /// Utility class for handling Code
  /// </summary>
  public class CodeUtil {

    #region Field

    /// <summary>
    /// Most values are three letters, but CourseCode ("ED") and Relationship ("RE") are two. "ED"
    /// is a prefix of "EDU", and "RE" is a prefix of "REA" and "REL", so only whole-string
    /// comparison tells those categories apart.
    /// </summary>
    public const string AchieveCode = "ACH";
    public const string Action = "ACT";
    public const string Agent = "AGE";
    public const string AppraisalGrade = "OVL";
    public const string Assets = "AST";
    public const string Award = "AWD";
    public const string Benefit = "BEF";
    public const string BodyPart = "BOD";
    public const string Branch = "BRH";
    public const string Category = "CAT";
    public const string Causes = "CAU";
    public const string Classification = "CLS";
    public const string ClientID = "COM";
    public const string CostCentre = "CST";
    public const string Country = "CTY";
    public const string CourseCode = "ED";
    public const string Currency = "CUR";
    public const string DailyRateFormula = "DAI";
    public const string DegreeType = "DEG";
    public const string Department = "DEP";
    public const string Division = "DIV";
    public const string EducationCode = "EDU";
    public const string EmploymentType = "EMP";
    public const string EntryGroup = "EGP";
    public const string Fund = "FND";
    /// <summary>
    /// The constant name is spelled FestivalAdvnced while the enum member is FestivalAdvanced;
    /// GetCategory joins the two spellings.
    /// </summary>
    public const string FestivalAdvnced = "FEA";
    public const string Grade = "GR1";
    public const string GradePoint = "GRP";
    public const string HolidayState = "PRV";
    public const string HIC = "HIC";
    public const string Institute = "COU";
    public const string Insurance = "INS";
    public const string JobEvalCriteria = "FIL";
    public const string JobGrade = "JOB";
    public const string JobRating = "JRA";
    public const string JobLevel = "LVL";
    public const string LeaveScheme = "LSC";
    public const string Major = "MAJ";
    public const string Nationality = "NAT";
    public const string NatServiceStatus = "NST";
    public const string Occupation = "OCU";
    public const string Offence = "OFN";
    public const string Others = "LEA";
    /// <summary>
    /// OTRateFormul pairs with CodeCategory.OTRateFormula, and further down CertifiedBy pairs with
    /// CodeCategory.CertifyBy, so the constant and enum names differ for these.
    /// </summary>
    public const string OTRateFormul = "OTF";
    public const string PlanClass = "PCL";
    public const string Progression = "PRO";
    public const string Project = "PRJ";
    public const string Race = "RAC";
    public const string Rank = "RNK";
    public const string Rating = "RAT";
    /// <summary>
    /// CodeCategory.Reason has a label in GetCategoryDescription but no case in GetCategory, so it
    /// never yields this "REA" value.
    /// </summary>
    public const string Reason = "REA";
    public const string Relationship = "RE";
    public const string ReliefGroup = "RGP";
    public const string Religion = "REL";
    public const string ResignCode = "TER";
    public const string Result = "RES";
    public const string ReturnCode = "RET";
    public const string SalaryRange = "SAL";
    /// <summary>
    /// A constant's value need not look like its name (Salutation is "SEX", Institute is "COU",
    /// Others is "LEA"), so look up the constant instead of deriving a value from the name.
    /// </summary>
    public const string Salutation = "SEX";
    public const string Section = "SEC";
    public const string SiteCode = "SIE";
    public const string Skill = "SKL";
    public const string Sponsor = "SPO";
    public const string Status = "STA";
    public const string Type = "TPE";
    public const string TypeCode = "TYE";
    public const string Title = "TLE";
    public const string Unit = "UNI";
    public const string Vocation = "VOC";
    public const string WCType = "WCT";
    public const string MedicalType = "MTP";
    public const string Vaccina = "VAC";
    public const string ServiceGrade = "SVS";
    public const string Certificate = "CER";
    public const string Rig = "RIG";
    public const string Crew = "CRW";
    public const string Shift = "SHF";
    public const string CourseProvider = "PDR";
    public const string CertifiedBy = "CBY";
    /// <summary>
    /// ApplicationSource ("ADV") is the last constant that both switches below have a case for.
    /// </summary>
    public const string ApplicationSource = "ADV";

    #endregion Field

    #region Public Static Method

    /// <summary>
    /// Return the category description based on the category value
    /// </summary>
    /// <param name="code">Category value</param>
    /// <returns>Category description</returns>
    public static string GetCategoryDescription(CodeCategory code)
    {
        // Every case returns straight away, so case order has no effect; a new enum member returns
        // string.Empty until a case is added.
        switch (code)
        {
            case CodeCategory.AchieveCode:
                return "Achieve Code";
            case CodeCategory.Action:
                return "Action";
            case CodeCategory.Agent:
                return "Agent";
            case CodeCategory.AppraisalGrade:
                return "Appraisal Grade";
            case CodeCategory.Assets:
                return "Assets";
            case CodeCategory.Award:
                return "Award";
            case CodeCategory.Benefit:
                return "Benefit";
            case CodeCategory.BodyPart:
                return "Body Part";
            case CodeCategory.Branch:
                return "Branch";
            case CodeCategory.Category:
                return "Category";
            case CodeCategory.Causes:
                return "Causes";
            case CodeCategory.Classification:
                return "Classification";
            case CodeCategory.ClientID:
                return "Client ID";
            case CodeCategory.CostCentre:
                return "Cost Centre";
            case CodeCategory.Country:
                return "Country";
            case CodeCategory.CourseCode:
                return "Course Code";
            case CodeCategory.Currency:
                return "Currency";
            case CodeCategory.DailyRateFormula:
                // The label for DailyRateFormula drops the word "Formula" and reads "Daily Rate".
                return "Daily Rate";
            case CodeCategory.DegreeType:
                return "Degree Type";
            case CodeCategory.Department:
                return "Department";
            case CodeCategory.Division:
                return "Division";
            case CodeCategory.EducationCode:
                return "Education";
            case CodeCategory.EmploymentType:
                return "Employment Type";
            case CodeCategory.EntryGroup:
                return "Entry Group";
            case CodeCategory.Fund:
                return "Fund";
            case CodeCategory.FestivalAdvanced:
                return "Festival Advanced";
            case CodeCategory.Grade:
                return "Grade";
            case CodeCategory.GradePoint:
                return "Grade Point";
            // The HIC case returns the HIC constant, so its label is the code "HIC" itself, not a
            // longer phrase.
            case CodeCategory.HIC:
                return HIC;
            case CodeCategory.HolidayState:
                return "Holiday State";
            case CodeCategory.Institute:
                // The label reads "Institution" even though both the enum member and the constant
                // are named Institute.
                return "Institution";
            case CodeCategory.Insurance:
                return "Insurance";
            case CodeCategory.JobEvalCriteria:
                return "Job Evaluation Criteria";
            case CodeCategory.JobGrade:
                return "Job Grade";
            case CodeCategory.JobRating:
                return "Job/Skill Rating";
            case CodeCategory.LeaveScheme:
                return "Leave Scheme";
            case CodeCategory.Major:
                return "Major";
            case CodeCategory.Nationality:
                return "Nationality";
            case CodeCategory.NatServiceStatus:
                return "National Service Status";
            case CodeCategory.Occupation:
                return "Occupation";
            case CodeCategory.Offence:
                return "Offence";
            case CodeCategory.Others:
                return "Others";
            case CodeCategory.OTRateFormula:
                // This label is returned as written, with no spaces, unlike the spaced labels
                // around it.
                return "OTRateFormula";
            case CodeCategory.PlanClass:
                return "Plan Class";
            case CodeCategory.Progression:
                return "Progression";
            case CodeCategory.Project:
                return "Project";
            case CodeCategory.Race:
                return "Race";
            case CodeCategory.Rank:
                return "Rank";
            case CodeCategory.Rating:
                return "Rating";
            case CodeCategory.Reason:
                return "Reason";
            case CodeCategory.Relationship:
                return "Relationship";
            case CodeCategory.ReliefGroup:
                return "Relief Group";
            case CodeCategory.Religion:
                return "Religion";
            case CodeCategory.ResignCode:
                return "Resign Code";
            case CodeCategory.Result:
                return "Result";
            case CodeCategory.ReturnCode:
                return "Return Code";
            case CodeCategory.SalaryRange:
                return "Salary Range";
            case CodeCategory.Salutation:
                return "Salutation";
            case CodeCategory.Section:
                return "Section";
            case CodeCategory.SiteCode:
                return "Site Code";
            case CodeCategory.Skill:
                return "Skill";
            case CodeCategory.Sponsor:
                return "Sponsor";
            case CodeCategory.Status:
                return "Status";
            case CodeCategory.Type:
                return "Type";
            case CodeCategory.TypeCode:
                // This label is the only one that adds a note in brackets: "Type Code (for
                // Accident)".
                return "Type Code (for Accident)";
            case CodeCategory.Title:
                return "Title";
            case CodeCategory.Unit:
                return "Unit";
            case CodeCategory.Vocation:
                return "Vocation";
            case CodeCategory.WCType:
                // WCType is labelled "Workman Compensation" and, below, Crew is labelled "Crew
                // Group", so labels can be longer than the enum names.
                return "Workman Compensation";
            case CodeCategory.MedicalType:
                return "Medical Type";
            case CodeCategory.Rig:
                return "Rig";
            case CodeCategory.Shift:
                return "Shift";
            case CodeCategory.Crew:
                return "Crew Group";
            case CodeCategory.ApplicationSource:
                return "Application Source";
            case CodeCategory.CertifyBy:
                // CertifyBy is labelled "Certify By", while GetCategory returns the CertifiedBy
                // constant ("CBY") for the same member.
                return "Certify By";
            default:
                // This covers enum members with no case and any integer cast to CodeCategory
                // outside the named members, so an empty result means "no label".
                return string.Empty;
        }
    }

    /// <summary>
    /// Return the category value based on the category enum
    /// </summary>
    /// <param name="code">Category enum</param>
    /// <returns>Category value</returns>
    public static string GetCategory(CodeCategory code)
    {
        // This is a separate switch from the one above; a member added to one and forgotten in the
        // other returns a value from one method and string.Empty from the other.
        switch (code)
        {
            case CodeCategory.AchieveCode:
                return AchieveCode;
            case CodeCategory.Action:
                return Action;
            case CodeCategory.Agent:
                return Agent;
            case CodeCategory.AppraisalGrade:
                return AppraisalGrade;
            case CodeCategory.Assets:
                return Assets;
            case CodeCategory.Award:
                return Award;
            case CodeCategory.Benefit:
                return Benefit;
            case CodeCategory.BodyPart:
                return BodyPart;
            case CodeCategory.Branch:
                return Branch;
            case CodeCategory.Category:
                return Category;
            case CodeCategory.Causes:
                return Causes;
            case CodeCategory.Classification:
                return Classification;
            case CodeCategory.ClientID:
                return ClientID;
            case CodeCategory.CostCentre:
                return CostCentre;
            case CodeCategory.CourseCode:
                return CourseCode;
            case CodeCategory.Currency:
                return Currency;
            case CodeCategory.DailyRateFormula:
                return DailyRateFormula;
            case CodeCategory.DegreeType:
                return DegreeType;
            case CodeCategory.Department:
                return Department;
            case CodeCategory.Division:
                return Division;
            case CodeCategory.EducationCode:
                return EducationCode;
            case CodeCategory.EmploymentType:
                return EmploymentType;
            case CodeCategory.EntryGroup:
                return EntryGroup;
            case CodeCategory.Fund:
                return Fund;
            case CodeCategory.FestivalAdvanced:
                // This maps the enum member FestivalAdvanced to the constant spelled
                // FestivalAdvnced, giving "FEA".
                return FestivalAdvnced;
            case CodeCategory.Grade:
                return Grade;
            case CodeCategory.GradePoint:
                return GradePoint;
            case CodeCategory.HIC:
                return HIC;
            case CodeCategory.HolidayState:
                return HolidayState;
            case CodeCategory.Institute:
                return Institute;
            case CodeCategory.Insurance:
                return Insurance;
            case CodeCategory.JobEvalCriteria:
                return JobEvalCriteria;
            case CodeCategory.JobGrade:
                return JobGrade;
            case CodeCategory.JobRating:
                return JobRating;
            case CodeCategory.LeaveScheme:
                return LeaveScheme;
            case CodeCategory.Major:
                return Major;
            case CodeCategory.Nationality:
                return Nationality;
            case CodeCategory.NatServiceStatus:
                return NatServiceStatus;
            case CodeCategory.Occupation:
                return Occupation;
            case CodeCategory.Offence:
                return Offence;
            case CodeCategory.Others:
                return Others;
            case CodeCategory.OTRateFormula:
                // This maps the enum member OTRateFormula to the constant OTRateFormul, giving
                // "OTF".
                return OTRateFormul;
            case CodeCategory.PlanClass:
                return PlanClass;
            case CodeCategory.Progression:
                return Progression;
            case CodeCategory.Project:
                return Project;
            case CodeCategory.Race:
                return Race;
            case CodeCategory.Rank:
                return Rank;
            case CodeCategory.Rating:
                return Rating;
            // Reason don't exist in base CODE table, it exist in EIS table personal data .
            case CodeCategory.Relationship:
                return Relationship;
            case CodeCategory.ReliefGroup:
                return ReliefGroup;
            case CodeCategory.Religion:
                return Religion;
            case CodeCategory.ResignCode:
                return ResignCode;
            case CodeCategory.Result:
                return Result;
            case CodeCategory.ReturnCode:
                return ReturnCode;
            case CodeCategory.SalaryRange:
                return SalaryRange;
            case CodeCategory.Salutation:
                return Salutation;
            case CodeCategory.Section:
                return Section;
            case CodeCategory.SiteCode:
                return SiteCode;
            case CodeCategory.Skill:
                return Skill;
            case CodeCategory.Sponsor:
                return Sponsor;
            case CodeCategory.Status:
                return Status;
            case CodeCategory.Type:
                return Type;
            case CodeCategory.TypeCode:
                return TypeCode;
            case CodeCategory.Title:
                return Title;
            case CodeCategory.Unit:
                return Unit;
            case CodeCategory.Vocation:
                return Vocation;
            case CodeCategory.WCType:
                return WCType;
            case CodeCategory.MedicalType:
                return MedicalType;
            case CodeCategory.Rig:
                return Rig;
            case CodeCategory.Shift:
                return Shift;
            case CodeCategory.Crew:
                return Crew;
            case CodeCategory.ApplicationSource:
                return ApplicationSource;
            case CodeCategory.CertifyBy:
                // This maps CodeCategory.CertifyBy to CertifiedBy, so it returns "CBY".
                return CertifiedBy;
            default:
                // CodeCategory.Reason reaches this default and yields string.Empty, although the
                // Reason constant holds "REA" and GetCategoryDescription returns "Reason" for the
                // same member.
                return string.Empty;
        }
    }
    #endregion Public Static Method
  }
}
