/*
 * Bundles the selection criteria, field set and sort order that a caller fills in to describe a
 * lookup. The criteria sit in a nested class whose values all start as null or empty.
 */
#region Using
using System;
using Lorrerex.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
#endregion

namespace Lorrerex.Solution.Shared.Params
{
    public class PhParam : BaseParam
    {
        public Fields Field;
        /// <summary>
        /// Created up front so callers can set criteria directly without allocating a Querys first.
        /// </summary>
        public Querys Query = new Querys();
        public GroupBys GroupBy;
        public OrderBys OrderBy;

        #region Parameter Define
        public class Querys
        {
            public int? Id = null;    //For find
            public string Year = String.Empty; //記錄年份
            public List<string> InYear = null; //For Where in
            public string StartYear = String.Empty; //略過此欄
            public string EndYear = String.Empty; //略過此欄
            public DateTime? Date = null;
            public DateTime? GreaterEqualDate = null; //For where >= 歸檔時間
            public DateTime? LesserEqualDate = null; //For where <= 歸檔時間
            public List<DateTime> InDate = null; //For Where in
            public string State = string.Empty;  //For Where
        }

        public enum Fields
        {
            Default,
            Basic,
            Year
        }
        /// <summary>
        /// DateAsc and DATE_ASC share Date's value 1, so all three compare equal and a switch
        /// cannot tell them apart.
        /// </summary>
        public enum OrderBys { Default, Date, Year, ASC_NAME, DateAsc = Date, DATE_ASC = Date }
        #endregion
    }
}
