/*
 * Reads COMPANY, YEAR and MASTEREL from the PAYPARA1 table into the caller's DbConnect, optionally
 * filtered by year. On failure it copies DbConn.ErrMsg into ErrMsg and returns false.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.Adapter
{
    public class Paypara1Adapter : BaseAdapter
    {
        private const string TableName = "PAYPARA1";

        /// <summary>
        /// A default Query has Year null, which Open treats as no filter; Id and nId are not read.
        /// </summary>
        public struct Query
        {
            public int Id;
            public int nId;
            public string Year;
        }

        public enum Field
        {
            Default,
        }

        public class Parameter
        {
            public Paypara1Adapter.Field Field;
            public Paypara1Adapter.GroupBy GroupBy;
            public Paypara1Adapter.OrderBy OrderBy;
            public Paypara1Adapter.Query Query = new Paypara1Adapter.Query();
            public Parameter() { }
        }

        /// <summary>
        /// Year is passed as a string parameter. When it is set, only that year's rows are loaded;
        /// otherwise every row is loaded, in no defined order because sSort is empty.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, Paypara1Adapter.Parameter prmResource)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>();
            string sSort = "";
            string sCriteria = string.Empty;
            if (!string.IsNullOrEmpty(prmResource.Query.Year))
            {
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                sCriteria += " YEAR=" + DbConn.ParamSyntax + "YEAR";
                prm.Add("YEAR", prmResource.Query.Year);
            }
            string strsql = @"select COMPANY,YEAR,MASTEREL from {0} {1} {2};";
            strsql = string.Format(strsql, TableName, sCriteria, sSort);
            bool ret = DbConn.OpenTable(strsql, sTableName, prm);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }
    }
}
