#region Using
using System;
using Lorrerex.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
#endregion

namespace Lorrerex.Solution.Shared.Params
{
    /// <summary>
    /// Field and OrderBy start at their zero member, Default; Query is created up front so callers
    /// set filters on it directly.
    /// </summary>
    public class ReportParam : BaseParam
    {
        public Fields Field;
        public Querys Query = new Querys();
        public GroupBys GroupBy;
        public OrderBys OrderBy;

        #region Parameter Define
        public class Querys
        {
            public int? Id = null; //For Where ID
            /// <summary>
            /// InFlow stays null until a list is assigned, unlike the string filters, which start
            /// empty.
            /// </summary>
            public List<string> InFlow = null; //For Where in
            public string Role = string.Empty; //For Where
            public string Value = string.Empty; //For Where
            public string Value2 = string.Empty; //For Where
            public string Active = string.Empty; //For Where
            public string Module = string.Empty; // For where 限定報表出現的模組
            public string Type = string.Empty; // For where 限定表單
            public string Language = string.Empty; // For where 報表語系
        }

        public enum Fields { Default, Basic = 0 }
        public enum OrderBys { Default, SortNo, SortNoName }
        #endregion
    }
}
