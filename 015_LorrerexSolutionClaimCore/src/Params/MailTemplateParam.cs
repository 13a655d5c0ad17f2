/*
 * Sets up mail template lookups. Field offers Basic or CodeDesc, and OrderBy sorts by Id. Query
 * filters by Id, excluded Id, template name and claim code. The ints start null and the strings
 * start empty.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MailTemplateParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            CodeDesc = 2,
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        public enum GroupBys
        {
            Default = 0,
        }
        public GroupBys GroupBy = GroupBys.Default;
        #endregion

        #region OrderBy
        public enum OrderBys
        {
            Default = 0,
            Id = 1,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public int? NotId = null;
            public string TemplateName = string.Empty;
            public string ClaimCode = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
