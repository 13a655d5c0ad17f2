/*
 * Supplies the table name, column list, filters and ordering for reads of EMP_PLACEMENT, casting
 * every IParam it receives to EmpPlacementParam. GetField returns * because its switch has no
 * cases. GetQuery adds a fragment plus a matching value to the caller's collections for each
 * filter that is set, and GetOrderBy maps the chosen order to a column.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class EmpPlacementAdapter : BaseAdapter
    {


        private string _tableName = "EMP_PLACEMENT";

        public EmpPlacementAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        #region Basic Properties

        /// <summary>
        /// Defaults to EMP_PLACEMENT and can be replaced through the setter.
        /// </summary>
        public override string TableName
        {
            get { return _tableName; }
            set
            {
                _tableName = value;
            }
        }

        #endregion

        #region GetField

        public override string GetField(IParam iparam)
        {
            EmpPlacementParam param = (EmpPlacementParam)iparam;
            string result = " * ";

            switch (param.Field)
            {

            }

            return result;
        }

        #endregion

        #region GetQuery

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            EmpPlacementParam param = (EmpPlacementParam)iparam;

            if (!string.IsNullOrEmpty(param.Query.Id.ToString()))
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("[EMP_NO] = {0}EMP_NO  \n");
            }

            // The date pair applies only when both ends are given, and it keeps placements whose
            // span covers the whole requested period. For a request of days 10 to 20, a placement
            // over days 5 to 25 matches, but one over days 12 to 25 does not.
            if (param.Query.StartDate.HasValue && param.Query.EndDate.HasValue)
            {
                conditions.Add("START_DATE", param.Query.StartDate);
                conditions.Add("END_DATE", param.Query.EndDate);
                queries.Add("START_DATE <= {0}START_DATE and END_DATE >= {0}END_DATE");
            }
        }

        #endregion

        #region GetOrderBy

        public override string GetOrderBy(IParam iparam)
        {
            EmpPlacementParam param = (EmpPlacementParam)iparam;
            string result = string.Empty;

            // Only StartDateAsc yields a column; any other OrderBy value returns an empty string.
            switch (param.OrderBy)
            {
                case EmpPlacementParam.OrderBys.StartDateAsc:
                    result = "[START_DATE]";
                    break;
            }

            return result;
        }

        #endregion

    }
}
