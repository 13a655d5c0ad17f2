/*
 * Holds the options for a query sorted by Default or StartDate and filtered by Id, LinkId and
 * EmpNo in Querys.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class TrainParam : BaseParam
    {
        #region "Constructors"

        public TrainParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
            Default
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            StartDate
        }
        #endregion


        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id = null;
            public int? LinkId = null;
            /// <summary>
            /// NotLinkId is a bool, not an id, and it starts false; LinkId beside it is a nullable
            /// int.
            /// </summary>
            public bool NotLinkId;
            public string EmpNo = null;
        }

        #endregion


    }
}
