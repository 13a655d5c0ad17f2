/*
 * Holds the options for a yearly lookup: Fields has only Default, GroupBys is empty, and the only
 * sort is YearDesc, which is the zero member and therefore also the value of an unset OrderBy.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class PayPara1Param : BaseParam
    {
        #region "Constructors"

        public PayPara1Param() { }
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
         
            
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            YearDesc

        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// Year, PrevYear and ProfileCode have no initializer, so they start null, while Id
            /// starts null explicitly.
            /// </summary>
            public string Year;
            public string PrevYear;
            public string ProfileCode;
        }

        #endregion


    }
}
