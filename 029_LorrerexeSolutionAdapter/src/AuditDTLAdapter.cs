/*
 * Reads and writes AUDITDTL rows, each holding one changed field's name with its old and new text,
 * linked to a header by TRNNO. Open can filter only on TRNNO and always selects every column
 * unsorted. Insert, Update and Delete build their SQL fragments from a parameter dictionary
 * through the inherited GetCombinedSqlString and report failure through ErrMsg.
 * BaseAdapter.SaveAudit calls Insert once per detected change, after setting TRNNo to the key
 * returned by AuditDETAdapter.Insert.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.Adapter
{
    public class AuditDTLAdapter :  BaseAdapter 
    {
        /// <summary>
        /// Name of the table that all of these statements use.
        /// </summary>
        private readonly string TableName = "AUDITDTL";

        public static AuditDTLAdapter Instance { get { return Singleton<AuditDTLAdapter>.Instance; } }

        /// <summary>
        /// Of these members, Open reads only TRNNO, where 0 means no filter.
        /// </summary>
        public class Query
        {
            
            public int Id;
            public int nId;
            public int TRNNO;
        }
		
        public class Parameter
        {
             public AuditDTLAdapter.Query Query = new AuditDTLAdapter.Query();
		     public AuditDTLAdapter.Field Field;
		     public AuditDTLAdapter.GroupBy GroupBy;
		     public AuditDTLAdapter.OrderBy OrderBy;
        }
		
        /// <summary>
        /// Each enum has only Default, so the Field, GroupBy and OrderBy of a Parameter change
        /// nothing in Open.
        /// </summary>
        public enum Field
        {
             Default, 
        }
        
        public enum GroupBy
        {
             Default, 
        }
        
        public enum OrderBy
        {
             Default, 
        }
	
        public bool Open(ref DbConnect DbConn, string sTableName, AuditDTLAdapter.Parameter prmAuditDTL)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            
            string whereClause = string.Empty;
            
            
            // A TRNNO of 0 lists the whole table; any other value returns just the details of that
            // one header.
            if (prmAuditDTL.Query.TRNNO !=  0)
            {
                whereClause += whereClause.Length > 0 ? " and " : " where ";
                whereClause += "TRNNO=" + DbConn.ParamSyntax + "TRNNO";
                dnParam.Add("TRNNO", prmAuditDTL.Query.TRNNO);
            }

            string selectFields = "*";
				
				
				
            string orderBy = "";
				
            // With TRNNO set to 5, this becomes 'select * from AUDITDTL  where TRNNO=' +
            // ParamSyntax + 'TRNNO ' followed by the empty sort.
            string sql = "select {3} from {0} {1} {2}";
            sql = string.Format(sql, TableName, whereClause, orderBy, selectFields);
            
            bool ret = DbConn.OpenTable(sql, sTableName, dnParam);
            if (!ret)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }//Open
	
        /// <summary>
        /// Returns only whether the insert ran; the batch has no key lookup, so the scalar result
        /// is never used.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bWithTrans, AuditDTLItem itmAuditDTL)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            dnParam.Add("TRNNO", itmAuditDTL.TRNNo);
            dnParam.Add("OLD_VALUE", itmAuditDTL.OldValue);
            dnParam.Add("NEW_VALUE", itmAuditDTL.NewValue);
            dnParam.Add("FIELD", itmAuditDTL.Field);
            string a = GetCombinedSqlString(DbConn, Operation.InsertKeys, dnParam);
            string b = GetCombinedSqlString(DbConn, Operation.InsertValues, dnParam);
            string sql = "insert into {0}({1}) values({2});";
            sql = string.Format(sql, TableName, a, b);
            object result = null;
            bool ret = DbConn.ExecuteScalar(sql, bWithTrans, ref result, dnParam);
            if (!ret)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }
		
        /// <summary>
        /// Rewrites all four columns of the row whose ID matches itmAuditDTL.Id; merging the
        /// dictionaries works because ID is not among the SET keys.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bWithTrans, AuditDTLItem itmAuditDTL)
        {
            //update
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            dnParam.Add("TRNNO", itmAuditDTL.TRNNo);
            dnParam.Add("OLD_VALUE", itmAuditDTL.OldValue);
            dnParam.Add("NEW_VALUE", itmAuditDTL.NewValue);
            dnParam.Add("FIELD", itmAuditDTL.Field);
            
            //where
            Dictionary<string, object> dnParamWhere = new Dictionary<string, object>();
            dnParamWhere.Add("ID", itmAuditDTL.Id);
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
		
        /// <summary>
        /// Removes one detail row by ID, which arrives as a string and is bound unchanged.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bWithTrans, string sId)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            dnParam.Add("ID", sId);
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
