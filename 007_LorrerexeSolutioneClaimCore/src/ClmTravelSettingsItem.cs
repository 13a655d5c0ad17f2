/*
 * Holds one travel claim setting row with an id, code, category, description, template file, two
 * form switches, a flow group and a claim method. Its property names use underscores where
 * ClmTemplateItem uses single words for the same columns.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Mapped through Column rather than the Table, Field and Description attributes used by
    /// ClmTemplateItem, though both read similar columns.
    /// </summary>
    public class ClmTravelSettingsItem
    {
        [Column("ID")]
        public int Id {
            get;
            set;
        }

        [Column("CODE")]
        public string Code {
            get;
            set;
        }

        [Column("CATEGORY")]
        public string Category {
            get;
            set;
        }

        [Column("DESC")]
        public string Description {
            get;
            set;
        }

        [Column("TEMPLATE_FILE")]
        public string Template_File {
            get;
            set;
        }

        [Column("IS_REQUEST_FORM")]
        public bool Is_Request_Form {
            get;
            set;
        }

        [Column("IS_REQUEST_EXP_FORM")]
        public bool Is_Request_Exp_Form {
            get;
            set;
        }

        [Column("FLOW_GROUP")]
        public string Flow_Group {
            get;
            set;
        }

        /// <summary>
        /// Claim_Method is the only member with no Column attribute, so no column name is attached
        /// to it and it stays null until code sets it.
        /// </summary>
        public string Claim_Method
        {
            get;
            set;
        }
    }
}
