/*
 * Reads, inserts, updates and deletes rows of GL_EMP_MAPPING, the table that pairs an employee
 * number with a vendor code. Open builds an optional WHERE clause from the Query fields,
 * collecting each value in a parameter dictionary alongside its placeholder, and loads the result
 * into a caller-named table on the connection. Insert, Update and Delete build their SQL from
 * dictionaries through the BaseAdapter string helpers. Every method returns the connection's
 * success flag and copies the connection's ErrMsg into this adapter's ErrMsg on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmGlEmpVendorAdapter : BaseAdapter
    {
        #region Query Enum

        public enum Field
        {
            Default
        }

        #endregion
        #region Query Structure

        /// <summary>
        /// Filter values for Open; each field only adds a condition when set: Id above zero, EmpNo
        /// or Vendor non-empty, dtLogin other than DateTime.MinValue, which is also its default.
        /// </summary>
        public class Query
        {
            public int Id;
            public string EmpNo;
            public string Vendor;
            public DateTime dtLogin;

        }

        #endregion

        #region Parameter Structure

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }
        #endregion

        private const string TableName = "GL_EMP_MAPPING";
        /// <summary>
        /// The first condition added gets " where " and every later one gets " and ", so with EmpNo
        /// and Vendor set the clause reads " where GL.EMP_NO = &lt;p&gt;EMP_NO and VENDOR_CODE =
        /// &lt;p&gt;VENDOR_CODE ". With no filter set the clause is empty and every mapping row is
        /// returned, sorted by EMP_NAME.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmGlVendor)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>();

            string sQuery = string.Empty;

            if (prmGlVendor.Query.Id > 0)
            {
                sQuery += sQuery.Length > 0 ? " and " : " where ";
                sQuery = sQuery + "ID=" + dbConn.ParamSyntax + "ID";
                dictParams.Add("ID", prmGlVendor.Query.Id);
            }
            if (!string.IsNullOrEmpty(prmGlVendor.Query.EmpNo))
            {
                sQuery += sQuery.Length > 0 ? " and " : " where ";
                sQuery = sQuery + "GL.EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
                dictParams.Add("EMP_NO", prmGlVendor.Query.EmpNo);
            }
            if (!string.IsNullOrEmpty(prmGlVendor.Query.Vendor))
            {
                sQuery += sQuery.Length > 0 ? " and " : " where ";
                sQuery = sQuery + "VENDOR_CODE = " + dbConn.ParamSyntax + "VENDOR_CODE ";
                dictParams.Add("VENDOR_CODE", prmGlVendor.Query.Vendor);
            }
            // Keeps rows with no termination date or one on or after the login day; the date is
            // passed as a yyyy-MM-dd string rather than a DateTime.
            if (prmGlVendor.Query.dtLogin != DateTime.MinValue)
            {
                sQuery += sQuery.Length > 0 ? " and " : " where ";
                sQuery = sQuery + " ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>=" + dbConn.ParamSyntax + "LOGIN_DATE)) ";
                dictParams.Add("LOGIN_DATE", prmGlVendor.Query.dtLogin.ToString("yyyy-MM-dd"));
            }
            string sOrderBy = " ORDER BY EMP_NAME";
            // Only GL columns are selected; the EMPLOYEE join just makes employee columns
            // available to the filters and the sort.
            string sSql = @"select GL.* from GL_EMP_MAPPING GL 
                            LEFT JOIN EMPLOYEE EMP ON GL.EMP_NO = EMP.EMP_NO {0} {1} ";

            sSql = string.Format(sSql, sQuery, sOrderBy);

            bool bRes = dbConn.OpenTable(sSql, sTableName, dictParams);
            if (!bRes)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRes;
        }
        /// <summary>
        /// Column list and placeholder list are both built from the same dictionary, so each column
        /// keeps its value; bWithTrans is passed on to the connection unchanged.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, bool bWithTrans, Core.ClmGlEmpMappingItem itmMapping)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>()
            {
                {"VENDOR_CODE", itmMapping.Vendor_Code},
                {"EMP_NO", itmMapping.Emp_No}
            };
            string sField = GetCombinedSqlString(dbConn, BaseAdapter.Operation.InclusiveField, dictParams);
            string sParam = GetCombinedSqlString(dbConn, BaseAdapter.Operation.InclusiveFieldParam, dictParams);
            string sSql = "insert into {0}({1}) values({2})";
            sSql = string.Format(sSql, TableName, sField, sParam);

            bool bRes = dbConn.ExecuteNonQuery(sSql, bWithTrans, dictParams);
            if (!bRes)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRes;
        }

        /// <summary>
        /// New vendor code and employee number are written to the row matching the item's Id. The
        /// SET and WHERE dictionaries are merged so a single parameter set serves both parts of the
        /// statement.
        /// </summary>
        public bool Update(ref DbConnect dbConn, bool bWithTrans, Core.ClmGlEmpMappingItem itmMapping)
        {
            Dictionary<string, object> dictData = new Dictionary<string, object>()
            {
                {"VENDOR_CODE", itmMapping.Vendor_Code},
                {"EMP_NO", itmMapping.Emp_No}
            };
            Dictionary<string, object> dictWhere = new Dictionary<string, object>()
            {
                {"ID", itmMapping.Id}            
            };

            string sField = GetCombinedSqlString(dbConn, BaseAdapter.Operation.UpdateFieldParam, dictData);
            string sWhere = GetCombinedSqlString(dbConn, BaseAdapter.Operation.ExclusiveFieldParam, dictWhere);
            string sSql = "update {0} set {1} where {2}";
            sSql = string.Format(sSql, TableName, sField, sWhere);

            bool bRes = dbConn.ExecuteNonQuery(sSql, bWithTrans, GetCombinedDictionary(dictData, dictWhere));
            if (!bRes)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRes;
        }

        public bool Delete(ref DbConnect dbConn, bool bWithTrans, Core.ClmGlEmpMappingItem itmMapping)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>();
            // ID is only added to the parameters when it is above zero.
            if (itmMapping.Id > 0)
                dictParams.Add("ID", itmMapping.Id);

            string sWhere = GetCombinedSqlString(dbConn, BaseAdapter.Operation.ExclusiveFieldParam, dictParams);
            string sSql = "delete from {0} where {1}";
            sSql = string.Format(sSql, TableName, sWhere);

            bool bRes = dbConn.ExecuteNonQuery(sSql, bWithTrans, dictParams);
            if (!bRes)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRes;
        }
    }
}
