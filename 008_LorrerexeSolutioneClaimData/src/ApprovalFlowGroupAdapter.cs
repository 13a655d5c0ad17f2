/*
 * Manages APPROVAL_FLOW_GROUP rows, each a FLOW_GROUP code with its description, through a shared
 * DbConnect. Open lists the groups, optionally only one code, and maps the rows to
 * ApprovalFlowGroupItem. Insert, Update and Delete run parameterized statements. IsFlowGroupFound
 * reports whether the table holds any row. When Update or Delete fails, it stores the connection's
 * error in ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ApprovalFlowGroupAdapter : BaseAdapter
    {
        private const string TableName = "APPROVAL_FLOW_GROUP";
        public class Query
        {
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        public IEnumerable<ApprovalFlowGroupItem> Open(ref DbConnect dbConn, string sCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            var sSql = @"SELECT FLOW_GROUP,FLOW_GROUP_DESC FROM APPROVAL_FLOW_GROUP WHERE FLOW_GROUP IS NOT NULL ";

            // sCode must not be null because Trim is called on it. A blank or whitespace code
            // lists every group with a non-null FLOW_GROUP, ordered by description.
            if (!string.IsNullOrEmpty(sCode.Trim()))
            {
                param.Add("FLOW_GROUP", sCode.Trim());
                sSql = sSql + " AND FLOW_GROUP =" + dbConn.ParamSyntax + "FLOW_GROUP ";
            }

            sSql += "ORDER BY FLOW_GROUP_DESC";

            if (dbConn.OpenTable(sSql, false, "dtApprovalFlowGroup", param) == false)
                return null;

            DataTable dt = dbConn.dbDataSet.Tables["dtApprovalFlowGroup"];

            // Null is returned both when OpenTable fails and when no row matches, so the return
            // value alone does not tell these cases apart.
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.ToCollection<ApprovalFlowGroupItem>();
            }

            return null;
        }


        public bool Insert(ref DbConnect dbConn, string sFlowGroup, string sFlowGroupDesc)
        {
            var param = new Dictionary<string, object> {
                            { "FLOW_GROUP", sFlowGroup }, 
                            { "FLOW_GROUP_DESC", sFlowGroupDesc },
                        };

            var sSql = "insert into APPROVAL_FLOW_GROUP (FLOW_GROUP,FLOW_GROUP_DESC) ";
            // The values are bound exactly as passed, without the trimming that Update applies.
            sSql = sSql + "values (" + dbConn.ParamSyntax + "FLOW_GROUP," + dbConn.ParamSyntax + "FLOW_GROUP_DESC)";

            return dbConn.ExecuteNonQuery(sSql, false, param);
        }

        public bool Update(ref DbConnect dbConn, ApprovalFlowGroupItem itmFlowGroup)
        {
            // Both fields are trimmed, so neither may be null. FLOW_GROUP only selects the row;
            // only the description is changed.
            var param = new Dictionary<string, object> {
                            { "FLOW_GROUP", itmFlowGroup.sFlowGroup.Trim() }, 
                            { "FLOW_GROUP_DESC", itmFlowGroup.sFlowGroupDesc.Trim() }, 
                        };

            var sSql = @"update APPROVAL_FLOW_GROUP 
                          set FLOW_GROUP_DESC = " + dbConn.ParamSyntax + @"FLOW_GROUP_DESC 
                          where FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP";

            if (dbConn.ExecuteNonQuery(sSql, false, param, true, itmFlowGroup, "Update Flow Group") == false)
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public bool Delete(ref DbConnect dbConn, string sFlowGroup)
        {
            var param = new Dictionary<string, object> {
                            { "FLOW_GROUP", sFlowGroup }, 
                        };

            var sSql = "DELETE FROM APPROVAL_FLOW_GROUP ";
            sSql = sSql + "WHERE FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP";

            // An empty item is passed to the longer overload together with a description, because
            // only the code is known here.
            ApprovalFlowGroupItem itmData = new ApprovalFlowGroupItem();
            if (dbConn.ExecuteNonQuery(sSql, false, param, true, itmData, "Delete Flow Group") == false)
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool IsFlowGroupFound(ref DbConnect dbConn)
        {
            // dCount starts at 0 and the query yields 1 or 0. The method therefore returns true
            // only when ExecuteScalar writes a positive value.
            double dCount = 0;
            var sSql = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                                  FROM APPROVAL_FLOW_GROUP ";

            dbConn.ExecuteScalar(sSql, false, ref dCount);
            return (dCount > 0);
        }
    }
}
