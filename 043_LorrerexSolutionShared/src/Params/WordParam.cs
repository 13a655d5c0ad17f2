/*
 * Holds the options for a word query: Field is Default only, GroupBys is empty, OrderBy can sort
 * by Word, and Querys filters by an Id that starts null.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class WordParam : BaseParam
    {
        #region "Constructors"

        public WordParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        /// <summary>
        /// Because this enum is empty, an unset GroupBy is 0, which names no member.
        /// </summary>
        public enum GroupBys
        {
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            Word,
        }
        #endregion


        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {

            public int? Id = null;
        }
        #endregion


    }
}
