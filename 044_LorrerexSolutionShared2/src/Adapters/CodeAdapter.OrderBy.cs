/*
 * Turns the sort option chosen on a CodeParam into the text of an ordering clause over the code
 * table's columns, such as NAME or several columns in sequence.
 */
using System.Linq;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Solution.Shared2.Items;
using System.Data;

namespace Lorrerex.Solution.Shared2.Adapters
{
    public partial class CodeAdapter : BaseAdapter
    {
        public override string GetOrderBy(IParam iparam)
        {
            // The cast throws InvalidCastException if the parameter is not a CodeParam.
            CodeParam cparam = (CodeParam)iparam;
            // Stays empty when OrderBy matches none of the four cases, so the caller gets an empty
            // ordering.
            string orderby = string.Empty;
            switch (cparam.OrderBy)
            {
                case CodeParam.OrderBys.Name:
                    orderby = "NAME";
                    break;
                case CodeParam.OrderBys.LongName:
                    orderby = "LONG_NAME";
                    break;
                case CodeParam.OrderBys.Category_Name_LongName:
                    orderby = "CATEGORY, NAME, LONG_NAME";
                    break;
                case CodeParam.OrderBys.Id_Asc:
                    orderby = "ID asc";
                    break;
            }
            return orderby;
        }
    }
}
