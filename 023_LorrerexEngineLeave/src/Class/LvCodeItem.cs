/*
 * Maps a row of the CODE table onto an object through Data attributes. Five properties are int,
 * Day is a double and the rest are strings. Some of these columns have counterparts in MiscItem
 * with a different type.
 */
namespace Lorrerex.Engine.Leave.Class
{
    [Data.TableAttribute("CODE")]
    public class LvCodeItem
    {
        /// <summary>
        /// ID is the only field here whose second FieldAttribute argument is true.
        /// </summary>
        [Data.FieldAttribute("ID", true)]
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// AdvOn, cdoon, ChildYear, ElvFlag and SuppDoc are the int fields of this record.
        /// </summary>
        [Data.FieldAttribute("ADV_ON", false)]
        public int AdvOn { get; set; }

        [Data.FieldAttribute("ALLOW_CODE", false)]
        public string AllowCode { get; set; }

        /// <summary>
        /// The property SelfSelectSup is bound to the CUSTOM_FLOW_TYPE column, and it is the
        /// attribute's text that selects the column.
        /// </summary>
        [Data.FieldAttribute("CUSTOM_FLOW_TYPE", false)]
        public string SelfSelectSup { get; set; }

        [Data.FieldAttribute("APY_MSG", false)]
        public string ApyMsg { get; set; }

        /// <summary>
        /// AutoApproved is bound to the AUTOAPPR column. MiscItem also has an AutoApproved, held as
        /// a string.
        /// </summary>
        [Data.FieldAttribute("AUTOAPPR", false)]
        public string AutoApproved { get; set; }

        [Data.FieldAttribute("CALCMETH", false)]
        public string CalcMeth { get; set; }

        /// <summary>
        /// cdoon is an int here, but MiscItem.Cdoon is a string, so copying one into the other
        /// needs a conversion, for example 1 to "1".
        /// </summary>
        [Data.FieldAttribute("CDOON", false)]
        public int cdoon { get; set; }

        /// <summary>
        /// CODE, CATEGORY and CATEGORY_CODE are three separate columns, each with its own property.
        /// </summary>
        [Data.FieldAttribute("CODE", false)]
        public string Code { get; set; }

        [Data.FieldAttribute("CATEGORY", false)]
        public string Category { get; set; }

        [Data.FieldAttribute("CATEGORY_CODE", false)]
        public string CategoryCode { get; set; }

        [Data.FieldAttribute("CHILD_AGE_METH", false)]
        public string ChildAgeMeth { get; set; }

        [Data.FieldAttribute("CHILD_LEAVE", false)]
        public string ChildLeave { get; set; }

        [Data.FieldAttribute("CHILD_NATIONALITY", false)]
        public string ChildNationality { get; set; }

        [Data.FieldAttribute("CHILD_SELECT", false)]
        public string ChildSelect { get; set; }

        /// <summary>
        /// ChildYear is an int here, but MiscItem.ChildYear is a string, so moving the value
        /// between them needs a parse or a ToString.
        /// </summary>
        [Data.FieldAttribute("CHILD_YEAR", false)]
        public int ChildYear { get; set; }

        /// <summary>
        /// Day is the only double in this record.
        /// </summary>
        [Data.FieldAttribute("DAY", false)]
        public double Day { get; set; }

        [Data.FieldAttribute("DECYTD", false)]
        public string DecYtd { get; set; }

        [Data.FieldAttribute("DESC", false)]
        public string Desc { get; set; }

        [Data.FieldAttribute("ELVFLAG", false)]
        public int ElvFlag { get; set; }

        [Data.FieldAttribute("FIL", false)]
        public string Fil { get; set; }

        [Data.FieldAttribute("FULL_HALF", false)]
        public string Full_Half { get; set; }

        [Data.FieldAttribute("HIDE_AMPM", false)]
        public string HideAmPm { get; set; }

        [Data.FieldAttribute("HR_APPR", false)]
        public string HrAppr { get; set; }

        [Data.FieldAttribute("HR_EMP_NO", false)]
        public string HrEmpNo { get; set; }

        [Data.FieldAttribute("LINK1", false)]
        public string Link1 { get; set; }

        [Data.FieldAttribute("MAP_REL", false)]
        public string MapRel { get; set; }

        [Data.FieldAttribute("METHOD", false)]
        public string Method { get; set; }

        [Data.FieldAttribute("MONTH_APPLICABLE", false)]
        public string MonthApplicable { get; set; }

        /// <summary>
        /// N1CLAIM and N2CLAIM are separate string columns, and MiscItem carries only N1Claim.
        /// </summary>
        [Data.FieldAttribute("N1CLAIM", false)]
        public string N1Claim { get; set; }

        [Data.FieldAttribute("N2CLAIM", false)]
        public string N2Claim { get; set; }

        [Data.FieldAttribute("PAGE", false)]
        public string Page { get; set; }

        [Data.FieldAttribute("PH", false)]
        public string PH { get; set; }

        [Data.FieldAttribute("SUPPDOC", false)]
        public int SuppDoc { get; set; }

        [Data.FieldAttribute("VAR_BUDGET", false)]
        public string Var_Budget { get; set; }

        [Data.FieldAttribute("LEAVE_TYPE", false)]
        public string LeaveType { get; set; }
    }
}
