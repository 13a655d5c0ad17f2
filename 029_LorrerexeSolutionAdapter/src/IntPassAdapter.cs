/*
 * Maintains the INTPASS table, keyed by ID and holding PASSWORD, COMPANY, OTP fields and an
 * AUTOID. Open, Insert, Update and Delete build parameterised SQL through the BaseAdapter helpers.
 * SaveOtp first checks whether an ID already has a row, then either inserts a new row through the
 * DataWriterAdapter or updates the OTP columns of the existing row. Every method returns the
 * DbConnect result and copies DbConn.ErrMsg into ErrMsg on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.Adapter
{
    public class IntPassAdapter : BaseAdapter
    {
        private const string TableName = "INTPASS";
        /// <summary>
        /// Used only by SaveOtp, to insert new rows.
        /// </summary>
        public DataWriterAdapter adpWriter = new DataWriterAdapter();
        /// <summary>
        /// EmpNo is matched against the ID column. The struct default leaves it null, which Open
        /// treats as no filter.
        /// </summary>
        public struct Query
        {
            public int Id;
            public int nId;
            public string EmpNo;
        }

        public enum Field
        {
            Default,
        }

        public enum OrderBy
        {
            Param,
        }

        public class Parameter
        {
            public IntPassAdapter.Field Field;
            public IntPassAdapter.GroupBy GroupBy;
            public IntPassAdapter.OrderBy OrderBy;
            public IntPassAdapter.Query Query = new IntPassAdapter.Query();
            public Parameter() { }
        }

        /// <summary>
        /// Loads ID, PASSWORD and COMPANY under sTableName, sorted by ID, for either one ID or all
        /// rows.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, IntPassAdapter.Parameter prmIntPass)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>();
            string sCriteria = string.Empty;
            if (!string.IsNullOrEmpty(prmIntPass.Query.EmpNo))
            {
                prm.Add("ID", prmIntPass.Query.EmpNo);
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                sCriteria += " ID=" + DbConn.ParamSyntax + "ID";
            }
            string sSort = "order by ID asc";
            string strsql = @"select ID,PASSWORD,COMPANY from {0} {1} {2}";
            strsql = string.Format(strsql, TableName, sCriteria, sSort);
            bool ret = DbConn.OpenTable(strsql, sTableName, prm);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Writes only ID and PASSWORD; COMPANY and the OTP columns are not set by this insert.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bIsWithTrans, IntPassItem itmPassword)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>();
            prm.Add("ID", itmPassword.ID);
            prm.Add("PASSWORD", itmPassword.Password);
            string keys = GetCombinedSqlString(DbConn, Operation.InsertKeys, prm);
            string values = GetCombinedSqlString(DbConn, Operation.InsertValues, prm);

            string strsql = "insert into {0}({1}) values({2})";
            strsql = string.Format(strsql, TableName, keys, values);

            bool ret = DbConn.ExecuteNonQuery(strsql, bIsWithTrans, prm);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }
        /// <summary>
        /// Changes PASSWORD on the row with the given ID. The set and where parameters are merged
        /// into one dictionary for execution, so their names must stay distinct.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bWithTrans, IntPassItem itmPass)
        {
            Dictionary<string, object> prmUpdate = new Dictionary<string, object>();
            prmUpdate.Add("PASSWORD", itmPass.Password);

            Dictionary<string, object> prmWhere = new Dictionary<string, object>();
            prmWhere.Add("ID", itmPass.ID);

            string sCriteriaUpdate = GetCombinedSqlString(DbConn, Operation.Update, prmUpdate);
            string sCriteriaWhere = GetCombinedSqlString(DbConn, Operation.Where, prmWhere);

            string strsql = "update {0} set {1} where {2}";
            strsql = string.Format(strsql, TableName, sCriteriaUpdate, sCriteriaWhere);

            bool ret = DbConn.ExecuteNonQuery(strsql, bWithTrans, GetCombinedDictionary(prmUpdate, prmWhere));
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }  
        /// <summary>
        /// Stores a one-time code for an ID. If INTPASS already has a row for that ID, OTP and
        /// OTP_DATETIME are updated on that row by AUTOID. Otherwise a new row is inserted whose
        /// PASSWORD is the employee's NEW_IC and whose REPASSWORD is "1".
        /// </summary>
        public bool SaveOtp(ref DbConnect DbConn, bool bWithTrans, IntPassItem itmPass)
        {
            bool ret = false;
            string strSql = "";
            int? isNewInt = null;
            string sNRIC = "";
            Dictionary<string, object> prmId = new Dictionary<string, object>();
            prmId.Add("ID", itmPass.ID);
            //check if new record
            strSql = "select * from INTPASS where ID = " + DbConn.ParamSyntax + "ID";
            ret = DbConn.OpenTable(strSql, false, "dtIntPass", prmId);
            // A failed lookup is treated like a missing row, so the method falls through to the
            // insert path. A row whose AUTOID ToIntNull turns into null takes the same path.
            if (ret && DbConn.dbDataSet.Tables["dtIntPass"].Rows.Count > 0)
            {
                isNewInt = DbConn.dbDataSet.Tables["dtIntPass"].Rows[0]["AUTOID"].ToIntNull();
            }
            else
            {
                //get new nric from employee
                strSql = "select NEW_IC from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "ID";
                // The same ID parameter is reused against EMP_NO. If no employee matches, sNRIC
                // stays empty and the new row gets an empty PASSWORD.
                ret = DbConn.OpenTable(strSql, false, "dtEmp", prmId);
                if (ret && DbConn.dbDataSet.Tables["dtEmp"].Rows.Count > 0)
                    sNRIC = DbConn.dbDataSet.Tables["dtEmp"].Rows[0]["NEW_IC"].ToString().Trim();
            }

            Dictionary<string, object> prmUpdate = new Dictionary<string, object>();
            prmUpdate.Add("OTP", itmPass.Otp);
            prmUpdate.Add("OTP_DATETIME", itmPass.OtpDateTime);
            // On insert the dictionary grows to six columns. On update it stays at OTP and
            // OTP_DATETIME, so the ID, COMPANY and PASSWORD of an existing row are never changed
            // here.
            if (!isNewInt.HasValue)
            {
                prmUpdate.Add("ID", itmPass.ID);
                prmUpdate.Add("COMPANY", itmPass.Company);
                prmUpdate.Add("PASSWORD", sNRIC);
                prmUpdate.Add("REPASSWORD", "1");
                // The value returned is the insert's result; the outcomes of the earlier lookups
                // are overwritten.
                ret = adpWriter.DoInsert(ref DbConn, bWithTrans, TableName, prmUpdate);
                if (!ret)
                {
                    ErrMsg = DbConn.ErrMsg;
                }
            }
            else
            {
                Dictionary<string, object> prmWhere = new Dictionary<string, object>();
                prmWhere.Add("AUTOID", isNewInt);

                string sCriteriaUpdate = GetCombinedSqlString(DbConn, Operation.Update, prmUpdate);
                string sCriteriaWhere = GetCombinedSqlString(DbConn, Operation.Where, prmWhere);

                strSql = String.Format("update {0} set {1} where {2}", TableName, sCriteriaUpdate, sCriteriaWhere);

                ret = DbConn.ExecuteNonQuery(strSql, bWithTrans, GetCombinedDictionary(prmUpdate, prmWhere));
                if (!ret)
                {
                    ErrMsg = DbConn.ErrMsg;
                }
            }
            return ret;
        }
        /// <summary>
        /// Deletes by the ID column; the value passed as sNRIC is what gets matched against ID.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bWithTrans, string sNRIC)
        {
            Dictionary<string, object> prmWhere = new Dictionary<string, object>();
            prmWhere.Add("ID", sNRIC);
            string sCriteriaWhere = GetCombinedSqlString(DbConn, Operation.Where, prmWhere);
            string strsql = "delete from {0} where {1}";
            strsql = string.Format(strsql, TableName, sCriteriaWhere);
            bool ret = DbConn.ExecuteNonQuery(strsql, bWithTrans, prmWhere);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }
    }
}
