namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Mapped through DbUtil.Column rather than the Table, Field and Description attributes used by
    /// ClmTemplateItem, though both read similar columns.
    /// </summary>
    public class ClmTravelSettingsItem
    {
        [DbUtil.Column("ID")]
        public int Id {
            get;
            set;
        }

        [DbUtil.Column("CODE")]
        public string Code {
            get;
            set;
        }

        [DbUtil.Column("CATEGORY")]
        public string Category {
            get;
            set;
        }

        [DbUtil.Column("DESC")]
        public string Description {
            get;
            set;
        }

        [DbUtil.Column("TEMPLATE_FILE")]
        public string Template_File {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable bools; how a null column is mapped is left to DbUtil.
        /// </summary>
        [DbUtil.Column("IS_REQUEST_FORM")]
        public bool Is_Request_Form {
            get;
            set;
        }

        [DbUtil.Column("IS_REQUEST_EXP_FORM")]
        public bool Is_Request_Exp_Form {
            get;
            set;
        }

        [DbUtil.Column("FLOW_GROUP")]
        public string Flow_Group {
            get;
            set;
        }

        /// <summary>
        /// Has no column attribute, so it is never filled by the column mapping and has to be set
        /// by the caller.
        /// </summary>
        public string Claim_Method
        {
            get;
            set;
        }
    }
}
