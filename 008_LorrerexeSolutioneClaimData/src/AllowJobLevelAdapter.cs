/*
 * Reads and writes ALLOW_JOBLEVEL rows through a shared DbConnect. GetAllowance fills a named
 * table in the connection's data set and can filter it by id. Insert, Update and Delete run
 * parameterized statements whose placeholders are built from ParamSyntax. When Update or Delete
 * fails, it copies the connection's error message into ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class AllowJobLevelAdapter : BaseAdapter
    {
        public class Query
        {
            public string sId;
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            /// <summary>
            /// Created up front so GetAllowance can read Query.sId on a Parameter whose Query was
            /// never assigned.
            /// </summary>
            public Query Query = new Query();
        }

        /// <summary>
        /// Of the Parameter fields, only Query.sId is read, and a null or empty id returns every
        /// row. Returns null when OpenTable fails, otherwise the table OpenTable filled under the
        /// name dtAllowance.
        /// </summary>
        public DataTable GetAllowance(ref DbConnect dbConn, Parameter prmAllow)
        {
            String sQuery = String.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();

            var sSql = @"SELECT ID,JOB_LEVEL,SUBCODE,MEDICAL_CODE,COUNTRY,AMOUNT FROM ALLOW_JOBLEVEL WHERE 1 = 1 {0}";

            if (!String.IsNullOrEmpty(prmAllow.Query.sId))
            {
                param.Add("ID", prmAllow.Query.sId);
                sQuery = " and ID = " + dbConn.ParamSyntax + "ID";
            }

            // ORDER BY is appended after the {0} slot. Format therefore places the optional
            // filter, " and ID = " followed by ParamSyntax and "ID", between WHERE 1 = 1 and the
            // ordering.
            sSql += " ORDER BY SUBCODE,JOB_LEVEL,MEDICAL_CODE,COUNTRY";
            sSql = string.Format(sSql, sQuery);

            if (dbConn.OpenTable(sSql, false, "dtAllowance", param) == false)
                return null;

            return dbConn.dbDataSet.Tables["dtAllowance"];
        }

       
        /// <summary>
        /// Binds only JOB_LEVEL and returns the connection's result directly, without setting
        /// ErrMsg.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, AllowanceItem itmAllowance)
        {
            var param = new Dictionary<string, object> {
                            { "JOB_LEVEL", itmAllowance.sJobLevel }, 
                        };

            var sSql = "insert into ALLOW_JOBLEVEL (JOB_LEVEL) ";
            sSql = sSql + "values (" + dbConn.ParamSyntax + "JOB_LEVEL)";

            return dbConn.ExecuteNonQuery(sSql, false, param);
        }

        public bool Delete(ref DbConnect dbConn, int id)
        {
            var param = new Dictionary<string, object> {
                            { "ID", id }, 
                        };

            var sSql = "DELETE FROM ALLOW_JOBLEVEL ";
            sSql = sSql + "WHERE ID = " + dbConn.ParamSyntax + "ID";

            AllowanceItem itmData = new AllowanceItem();
            // Calls the longer overload, as Update does, passing a new empty AllowanceItem and a
            // description. On failure the connection's ErrMsg is kept on this adapter.
            if (dbConn.ExecuteNonQuery(sSql, false, param, true, itmData, "Delete Allowance Item") == false)
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public bool Update(ref DbConnect dbConn, AllowanceItem itmAllowance)
        {
            var param = new Dictionary<string, object> {
                            { "JOB_LEVEL", itmAllowance.sJobLevel }, 
                            { "SUBCODE", itmAllowance.sSubClaim }, 
                            { "COUNTRY", itmAllowance.sCountryCode }, 
                            { "AMOUNT", itmAllowance.dAmount }, 
                            { "MEDICAL_CODE", itmAllowance.sClaimCode }, 
                            { "ID", itmAllowance.Id }, 
                        };

            // All five columns are overwritten on the row whose ID equals itmAllowance.Id. Each
            // placeholder name matches a key in param.
            var sSql = "update ALLOW_JOBLEVEL set JOB_LEVEL = " + dbConn.ParamSyntax + "JOB_LEVEL,"
            + "SUBCODE = " + dbConn.ParamSyntax + "SUBCODE ,"
            + "COUNTRY = " + dbConn.ParamSyntax + "COUNTRY,"
            + "AMOUNT = " + dbConn.ParamSyntax + "AMOUNT,"
            + "MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE "
            + "where ID = " + dbConn.ParamSyntax + "ID";

            if (dbConn.ExecuteNonQuery(sSql, false, param, true, itmAllowance, "Update Allowance Item") == false)
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

    }
}
