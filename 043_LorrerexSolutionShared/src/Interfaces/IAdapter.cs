/*
 * Defines the four query parts that each adapter supplies for a param: the select list, the filter
 * clauses with their parameter values, the group-by and the order-by.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;


namespace Lorrerex.Solution.Shared.Interfaces
{
    public interface IAdapter
    {
        string GetField(IParam param);
        /// <summary>
        /// The implementations only append to the lists passed by ref, so one caller can collect
        /// clauses and values in a single pass.
        /// </summary>
        void GetQuery(IParam param, ref List<string> queries, ref Dictionary<string, object> conditions);
        string GetGroupBy(IParam param);
        string GetOrderBy(IParam param); 
    }
}
