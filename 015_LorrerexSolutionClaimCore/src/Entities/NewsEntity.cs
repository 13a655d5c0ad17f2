/*
 * Maps one CLM_NEWS row, keyed by ID, holding a category and a news text. Both setters call Set
 * with their column name before they store the value.
 */
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class NewsEntity : BaseEntity
    {
        #region Constants.
        private const string _table = "CLM_NEWS";
        private const string _key = "ID";
        #endregion

        #region Varible.
        /// <summary>
        /// Both start as empty strings, so text that was never set reads blank, not null.
        /// </summary>
        private string _category = string.Empty;
        private string _news = string.Empty;
        #endregion

        #region Property.
        /// <summary>
        /// An auto-property, so assigning Id skips Set.
        /// </summary>
        [Misc.Attributes.Field("ID", true, "", 0)]
        public int? Id
        {
            get;
            set;
        }
        [Misc.Attributes.Field("CATEGORY", true, "", 0)]
        public string Category
        {
            get { return _category; }
            set
            {
                Set("CATEGORY");
                _category = value;
            }
        }
        [Misc.Attributes.Field("NEWS", true, "", 0)]
        public string News
        {
            get { return _news; }
            set
            {
                Set("NEWS");
                _news = value;
            }
        }
        #endregion

        #region Constructors.
        /// <summary>
        /// Supplies the CLM_NEWS table and the ID key to BaseEntity.
        /// </summary>
        public NewsEntity() : base(_table, _key)
        {
        }
        #endregion
    }
}
