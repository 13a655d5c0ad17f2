/*
 * Reads and writes rows of the AUDITDET table, the header record of each audit entry. Open turns
 * the filled-in members of a Parameter's Query into a parameterised WHERE clause, optionally
 * narrowed to one distinct column and sorted, and loads the rows through DbConnect.OpenTable.
 * Insert, Update, UpdateEmpCode and Delete build their column, value, SET and WHERE fragments with
 * the inherited GetCombinedSqlString, so each dictionary key serves as both column name and
 * parameter name. BaseAdapter.SaveAudit calls Insert first and stamps the returned key as TRNNo on
 * every AUDITDTL row it then writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.Adapter
{
    public class AuditDETAdapter :  BaseAdapter 
    {
        /// <summary>
        /// Table every statement here targets; Insert also places it inside the quoted
        /// IDENT_CURRENT argument, so it must stay a bare name without quotes.
        /// </summary>
        private readonly string TableName = "AUDITDET";

        public static AuditDETAdapter Instance { get { return Singleton<AuditDETAdapter>.Instance; } }

        /// <summary>
        /// Filter values for Open: a string member counts only when non-empty, and a date only when
        /// it has a value other than DateTime.MinValue; each active member adds one test, and the
        /// tests are joined with and.
        /// </summary>
        public class Query
        {
            
            public string Period = string.Empty; 
            public string Operation = string.Empty;
            public DateTime? Start_Date; 
            public DateTime? End_Date;
            public string Module = string.Empty;
            public string UserId = string.Empty;
            public string EmpCode = string.Empty;
            public int TRNNO; 
            public int nTRNNO;
            public string Category = string.Empty;
        }
		
        /// <summary>
        /// Bundles a Query with column, grouping and sort choices; Query is created up front so
        /// callers can set its members straight away, while the enums start at Default.
        /// </summary>
        public class Parameter
        {
             public AuditDETAdapter.Query Query = new AuditDETAdapter.Query();
		     public AuditDETAdapter.Field Field;
		     public AuditDETAdapter.GroupBy GroupBy;
		     public AuditDETAdapter.OrderBy OrderBy;
        }
		
        /// <summary>
        /// These nested enums hide BaseAdapter's same-named ones inside this class; the upper-case
        /// members are aliases with the same values, so either spelling takes the same branch in
        /// Open.
        /// </summary>
        public enum Field
        {
             Default, DistinctOperation, DistinctModule,
             DISTINCT_OPERATION = DistinctOperation, DISTINCT_MODULE = DistinctModule
        }
        
        public enum GroupBy
        {
             Default, 
        }
        
        public enum OrderBy
        {
             Default, Operation, Module,
             OPERATION = Operation, MODULE = Module
        }
	
        /// <summary>
        /// Returns whether DbConn.OpenTable succeeded; the rows are loaded by DbConnect under the
        /// name sTableName rather than returned.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, AuditDETAdapter.Parameter prmAuditDET)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            
            string whereClause = string.Empty;
            
            // Each filter appends ' where ' for the first test and ' and ' for later ones, e.g.
            // with only Period and Module set the clause is ' where PERIOD=' + ParamSyntax +
            // 'PERIOD and MODULE=' + ParamSyntax + 'MODULE' and dnParam holds two entries.
            if (!string.IsNullOrEmpty(prmAuditDET.Query.Period))
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "PERIOD=" + DbConn.ParamSyntax + "PERIOD";
                dnParam.Add("PERIOD", prmAuditDET.Query.Period);
            } 
            
            if (!string.IsNullOrEmpty(prmAuditDET.Query.Operation))
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "OPERATION=" + DbConn.ParamSyntax + "OPERATION";
                dnParam.Add("OPERATION", prmAuditDET.Query.Operation);
            } 
            
            // Both bounds are inclusive on the bracketed DATE column; setting only one leaves the
            // other side of the range open.
            if (prmAuditDET.Query.Start_Date != null && prmAuditDET.Query.Start_Date != DateTime.MinValue)
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "[DATE]>=" + DbConn.ParamSyntax + "START_DATE";
                dnParam.Add("START_DATE", prmAuditDET.Query.Start_Date);
            }
            
            if (prmAuditDET.Query.End_Date != null && prmAuditDET.Query.End_Date != DateTime.MinValue)
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "[DATE]<=" + DbConn.ParamSyntax + "END_DATE";
                dnParam.Add("END_DATE", prmAuditDET.Query.End_Date);
            } 
            
            if (!string.IsNullOrEmpty(prmAuditDET.Query.Module)) 
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "MODULE=" + DbConn.ParamSyntax + "MODULE";
                dnParam.Add("MODULE", prmAuditDET.Query.Module);
            } 
            
            if (!string.IsNullOrEmpty(prmAuditDET.Query.UserId))
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "USERID=" + DbConn.ParamSyntax + "USERID";
                dnParam.Add("USERID", prmAuditDET.Query.UserId);
            }
            
            if (!string.IsNullOrEmpty(prmAuditDET.Query.EmpCode)) 
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "EMPCODE=" + DbConn.ParamSyntax + "EMPCODE";
                dnParam.Add("EMPCODE", prmAuditDET.Query.EmpCode);
            }
            
            if (!string.IsNullOrEmpty(prmAuditDET.Query.Category)) 
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
                dnParam.Add("CATEGORY", prmAuditDET.Query.Category);
            }

            string selectFields = "*";
            // A Field value that no case handles keeps the '*' column list.
            if (prmAuditDET.Field != Field.Default)
            {
                switch (prmAuditDET.Field)
                {
                    case Field.DistinctOperation:
                        selectFields = "distinct Operation";
                        break;
                    case Field.DistinctModule:
                        selectFields = "distinct Module";
                        break;
					
                }
            }
				
            string orderBy = "";
            // Sorting is ascending on the chosen column; Default adds no ORDER BY, so the database
            // decides the row order.
            if (prmAuditDET.OrderBy != OrderBy.Default)
            {
                switch (prmAuditDET.OrderBy)
                {
                    case OrderBy.Operation:
                        orderBy = "order by OPERATION asc";
                        break;  

                    case OrderBy.Module:
                        orderBy = "order by MODULE asc";
                        break;                        
                }
            }
				
            // The placeholders are filled out of order: {3} is the column list, {0} the table, {1}
            // the where clause and {2} the sort, so with no filters and defaults this yields
            // 'select * from AUDITDET  ' with trailing spaces.
            string sql = "select {3} from {0} {1} {2}";
            sql = string.Format(sql, TableName, whereClause, orderBy, selectFields);
            
            bool ret = DbConn.OpenTable(sql, sTableName, dnParam);
            if (!ret)
            {
                // ErrMsg is only written on failure, so after a later success it still holds the
                // earlier message.
                this.ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }//Open

        /// <summary>
        /// Returns the new header's key for use as TRNNO on the detail rows, or 0 when no value
        /// comes back; the key list and the value list are both built from the same dictionary, so
        /// their column order matches.
        /// </summary>
        public int Insert(ref DbConnect DbConn, bool bWithTrans, AuditDETItem itmAuditDET)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            dnParam.Add("USERID", itmAuditDET.UserId);
            dnParam.Add("DATE", itmAuditDET.Date);
            dnParam.Add("TIME", itmAuditDET.Time);
            dnParam.Add("EMPCODE", itmAuditDET.EmpCode);
            dnParam.Add("OPERATION", itmAuditDET.Operation);
            dnParam.Add("PERIOD", itmAuditDET.Period);
            dnParam.Add("CYCLE", itmAuditDET.Cycle);
            dnParam.Add("CATEGORY", itmAuditDET.Category);
            dnParam.Add("KEYID", itmAuditDET.KeyId);
            dnParam.Add("MODULE", itmAuditDET.Module);
            dnParam.Add("TABLENAME", itmAuditDET.TableName);
            string a = GetCombinedSqlString(DbConn, Operation.InsertKeys, dnParam);
            string b = GetCombinedSqlString(DbConn, Operation.InsertValues, dnParam);
            // The insert and the key lookup run as one batch through ExecuteScalar, which hands
            // back the lookup's value; on MSSQL, IDENT_CURRENT gives the last identity value
            // generated for the table.
            string sql = "insert into {0}({1}) values({2});SELECT LASTAUTOINC(STATEMENT) FROM system.iota;";
            if (DbConn.DbSource == DbConnect.Source.MSSQL)
                sql = "insert into {0}({1}) values({2});SELECT IDENT_CURRENT('" + TableName + "');";
            sql = string.Format(sql, TableName, a, b);
            object result = null;
            bool ret = DbConn.ExecuteScalar(sql, bWithTrans, ref result, dnParam);
            if (!ret)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            // Convert.ToInt32 accepts whatever numeric type the server returns, e.g. a decimal 42
            // from IDENT_CURRENT becomes 42.
            return result == null ? 0 : Convert.ToInt32(result);
        }//Insert
		
        /// <summary>
        /// Rewrites the header columns other than KEYID, MODULE and TABLENAME, matching the row
        /// whose ID column equals itmAuditDET.TRNNo.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bWithTrans, AuditDETItem itmAuditDET)
        {
            //update
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            dnParam.Add("USERID", itmAuditDET.UserId);
            dnParam.Add("DATE", itmAuditDET.Date);
            dnParam.Add("TIME", itmAuditDET.Time);
            dnParam.Add("EMPCODE", itmAuditDET.EmpCode);
            dnParam.Add("OPERATION", itmAuditDET.Operation);
            dnParam.Add("PERIOD", itmAuditDET.Period);
            dnParam.Add("CYCLE", itmAuditDET.Cycle);
            dnParam.Add("CATEGORY", itmAuditDET.Category);
            
            //where
            Dictionary<string, object> dnParamWhere = new Dictionary<string, object>();
            dnParamWhere.Add("ID", itmAuditDET.TRNNo);
            // Both fragments are built before GetCombinedDictionary copies the where entry into
            // dnParam; that merge uses Dictionary.Add, so the SET and WHERE keys must differ or it
            // throws ArgumentException.
            string a = GetCombinedSqlString(DbConn, Operation.Update, dnParam);
            string b = GetCombinedSqlString(DbConn, Operation.Where, dnParamWhere);
            string sql = "update {0} set {1} where {2}";
            sql = string.Format(sql, TableName, a, b);
            bool ret = DbConn.ExecuteNonQuery(sql, bWithTrans, GetCombinedDictionary(dnParam, dnParamWhere));
            if (!ret)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }

        //EmpCode update
        public bool UpdateEmpCode(ref DbConnect DbConn, bool bWithTrans, AuditDETItem itmAuditDET)
        {
            // Changes only EMPCODE on the header whose TRNNO column matches; the single-key where
            // fragment comes out as 'TRNNO = ' + ParamSyntax + 'TRNNO ' with no trailing and.
            Dictionary<string, object> dParam = new Dictionary<string, object>() { { "EMPCODE", itmAuditDET.EmpCode } };
            Dictionary<string, object> dWhere = new Dictionary<string, object>() { { "TRNNO", itmAuditDET.TRNNo } };
            string colVal = GetCombinedSqlString(DbConn, Operation.Update, dParam);
            string whereClause = GetCombinedSqlString(DbConn, Operation.Where, dWhere);
            string sql = "update {0} set {1} where {2}";
            sql = string.Format(sql, TableName, colVal, whereClause);
            bool ret = DbConn.ExecuteNonQuery(sql, bWithTrans, GetCombinedDictionary(dParam, dWhere));
            if (!ret)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }
		
        /// <summary>
        /// Deletes the header whose TRNNO matches, binding the key exactly as the string it arrives
        /// as; rows in AUDITDTL are not touched by this method.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bWithTrans, string sTRNNO)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            dnParam.Add("TRNNO", sTRNNO);
            string a = GetCombinedSqlString(DbConn, Operation.Where, dnParam);
            string sql = "delete from {0} where {1}";
            sql = string.Format(sql, TableName, a);
            bool ret = DbConn.ExecuteNonQuery(sql, bWithTrans, dnParam);
            if (!ret)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }
    }//class
}//namespace
