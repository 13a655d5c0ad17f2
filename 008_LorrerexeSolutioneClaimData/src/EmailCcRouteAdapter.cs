/*
 * Manages CC routing rules in CLM_EMAIL_CC_ROUTE and turns them into email addresses. Each rule
 * ties a flow group, query code, claim code and event to a CC group. GetEmailCcRoute lists rules,
 * filtered by whichever Query fields are set, with descriptions taken by left joins from the
 * approval flow, query, code and CC group tables. GetCcList joins the rules to CLM_EMAIL_CC_DETAIL
 * and returns the trimmed addresses for one event, flow group, query and claim code. CheckCcList
 * lets a caller find a duplicate rule before Insert or Update. A blank rule can be inserted for a
 * new grid row and filled in later by Update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailCcRouteAdapter : eSolution.Adapter.BaseAdapter
    {
        #region Types
        /// <summary>
        /// A filter is applied only for a value that differs from its default: an Id above zero, a
        /// non-empty string, or an Event whose numeric value is above zero. GroupId and FlowGroup
        /// are strings here, while ids in the CC group adapters are ints.
        /// </summary>
        public struct Query
        {
            public int Id;
            public string GroupId;
            public string FlowGroup;
            public string ClaimCode; 
            public EmailCcEvent Event;
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }
        #endregion

        #region "Local Variables"
        /// <summary>
        /// Holds the WHERE text built by the latest GetEmailCcRoute call. It is cleared at the
        /// start of each call.
        /// </summary>
        private string sWhere; 
        private const string sTableName = "CLM_EMAIL_CC_ROUTE";
        #endregion

        #region "GET Methods"
        /// <summary>
        /// Get The Cc Routing for Email to Send if Error Occurred in Lodge Claim
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public IEnumerable<EmailCcRouteItem> GetEmailCcRoute(ref DbConnect dbConn, Parameter prmCc)
        {
            // Each filter that is set adds its own parameter and its own " where " or " and "
            // clause, all against the CC alias. With no filter set, every rule is returned.
            Dictionary<string, object> dctParams = new Dictionary<string, object>();

            // The LEFT JOINs keep a rule even when its flow group, query, claim code or group has
            // no matching row; the description columns are then null. The claim code is looked up
            // only among CODE rows of category MED. DESC is bracketed because it is an SQL
            // keyword.
            String sSql = @"SELECT CC.*,
                            AFG.FLOW_GROUP_DESC AS FLOW_GROUP_DESC, FQ.QUERY_DESC AS QUERY_DESC, CMED.[DESC] AS CLAIM_TYPE_DESC,CCG.CC_EMAIL_GROUP_NAME AS GROUP_NAME
                            FROM CLM_EMAIL_CC_ROUTE CC 
                            LEFT JOIN APPROVAL_FLOW_GROUP AFG ON CC.FLOW_GROUP = AFG.FLOW_GROUP
                            LEFT JOIN FLOW_QUERY FQ ON CC.QUERY = FQ.QUERY_CODE
                            LEFT JOIN CODE CMED ON (CC.CLAIM_CODE = CMED.CODE AND CMED.CATEGORY ='MED')
                            LEFT JOIN CLM_EMAIL_CC_GROUP CCG ON (CC.CC_GROUP_ID = CCG.CC_EMAIL_GROUP_ID)";

            sWhere = String.Empty;

            if (prmCc.Query.Id > 0)
            {
                dctParams.Add("ID", prmCc.Query.Id);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "CC.ID =" + dbConn.ParamSyntax + "ID ";
            }

            if (!string.IsNullOrEmpty(prmCc.Query.FlowGroup))
            {
                dctParams.Add("FLOW_GROUP", prmCc.Query.FlowGroup);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "CC.FLOW_GROUP =" + dbConn.ParamSyntax + "FLOW_GROUP ";
            }

            if (!string.IsNullOrEmpty(prmCc.Query.ClaimCode))
            {
                dctParams.Add("CLAIM_CODE", prmCc.Query.ClaimCode);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "CC.CLAIM_CODE =" + dbConn.ParamSyntax + "CLAIM_CODE ";
            }

            // Parsing the enum's own text back gives the same value, so this tests whether the
            // numeric value of Event is above zero, and the default 0 adds no event filter. The
            // bound value is the text from ToString, which for a named member is its name, not its
            // number.
            if (((int)(Enum.Parse(typeof(EmailCcEvent), prmCc.Query.Event.ToString(), true))) > 0)
            {
                dctParams.Add("EVENT", prmCc.Query.Event.ToString());
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "CC.EVENT =" + dbConn.ParamSyntax + "EVENT ";
            }

            if (!string.IsNullOrEmpty(prmCc.Query.GroupId))
            {
                dctParams.Add("CC_GROUP_ID", prmCc.Query.GroupId);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "CC.CC_GROUP_ID =" + dbConn.ParamSyntax + "CC_GROUP_ID ";
            }

            sSql += sWhere;

            sSql = string.Format(sSql, sTableName);

            if (!dbConn.OpenTable(sSql, false, "dtCcRoute", dctParams)) { return null; }
            else
            {
                DataTable dt = dbConn.dbDataSet.Tables["dtCcRoute"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.ToCollection<EmailCcRouteItem>();
                }
                // Null is returned for no rows, the same as for a failed query.
                return null;
            }
        }

        /// <summary>
        /// Get Email Cc List based on event, FlowGroup query and ClaimType
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="ccEvent"></param>
        /// <param name="sFlowGroup"></param>
        /// <param name="sQuery"></param>
        /// <param name="sClaimCode"></param>
        /// <returns></returns>
        public List<string> GetCcList(ref DbConnect dbConn, int ccEvent, string sFlowGroup, string sQuery, string sClaimCode)
        {
            // An empty flow group returns null at once. Because of the FLOW_GROUP match below, a
            // blank rule never contributes addresses.
            if (!string.IsNullOrEmpty(sFlowGroup))
            {
                // The event is bound as the decimal text of ccEvent, so 2 becomes "2".
                Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "FLOW_GROUP", sFlowGroup },
                    { "QUERY", sQuery },
                    { "CLAIM_CODE", sClaimCode },
                    { "EVENT",ccEvent.ToString()}
                };

                // A rule whose CLAIM_CODE is 'ALL' matches any claim code. For claim code X the IN
                // list is (X,'ALL'), so both the rules for X and the catch-all rules add every
                // address in their CC group. No DISTINCT is used, so an address listed by several
                // matching rules or groups appears more than once.
                String sSql = @"SELECT CC_EMAIL_ADDR 
                                FROM CLM_EMAIL_CC_DETAIL CCD , CLM_EMAIL_CC_ROUTE CCR
                                WHERE CCD.CC_GROUP_ID = CCR.CC_GROUP_ID
                                AND CCR.CLAIM_CODE IN(" + dbConn.ParamSyntax + @"CLAIM_CODE,'ALL')
                                AND EVENT =" + dbConn.ParamSyntax + @"EVENT
                                AND FLOW_GROUP = " + dbConn.ParamSyntax + @"FLOW_GROUP
                                AND QUERY = " + dbConn.ParamSyntax + "QUERY";

                if (!dbConn.OpenTable(sSql, false, "dtCc", dctParams)) { return null; }
                else
                {
                    DataTable dt = dbConn.dbDataSet.Tables["dtCc"];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        List<string> slCc = new List<string>();
                        // Each address is trimmed. A null CC_EMAIL_ADDR becomes an empty string,
                        // because DBNull.ToString returns one.
                        foreach (DataRow dr in dt.Rows) { slCc.Add(dr["CC_EMAIL_ADDR"].ToString().Trim()); }
                        return slCc;
                    }
                }
            }
            // Null, never an empty list, is returned when the flow group is empty, the query fails
            // or no rows match.
            return null;
        }
        #endregion

        #region "Set Methods"
        /// <summary>
        /// Returns true when another rule with a different ID already has the same flow group,
        /// query, claim code, event and CC group. A failed query returns false, so the caller reads
        /// it as no duplicate.
        /// </summary>
        public bool CheckCcList(ref DbConnect dbConn, EmailCcRouteItem itmCcRoute)
        {
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "FLOW_GROUP", itmCcRoute.Flow_Group },
                    { "QUERY", itmCcRoute.Query },
                    { "CLAIM_CODE", itmCcRoute.Claim_Code },
                    { "EVENT",itmCcRoute.Event},
                    { "CC_GROUP_ID",itmCcRoute.Cc_Group_Id},
                    { "ID",itmCcRoute.ID}
                };

            String sSql = @"SELECT * FROM {0} 
                           WHERE FLOW_GROUP = " + dbConn.ParamSyntax + @"FLOW_GROUP and
                                 QUERY = " + dbConn.ParamSyntax + @"QUERY and
                                 CLAIM_CODE = " + dbConn.ParamSyntax + @"CLAIM_CODE and
                                 EVENT = " + dbConn.ParamSyntax + @"EVENT and
                                 CC_GROUP_ID = " + dbConn.ParamSyntax + @"CC_GROUP_ID and
                                 ID <> " + dbConn.ParamSyntax + "ID";

            sSql = String.Format(sSql, sTableName);

            if (!dbConn.OpenTable(sSql, false, "dtCc", dctParams)) { return false; }
            else
            {
                DataTable dt = dbConn.dbDataSet.Tables["dtCc"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Delete The Cc account Configured
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sId"></param>
        /// <returns></returns>
        public bool Delete(ref DbConnect dbConn, string sId)
        {
            // The id is trimmed before it is bound.
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "ID", sId.Trim() },
                };

            String sSql = @"DELETE FROM {0} WHERE ID = " + dbConn.ParamSyntax + "ID;";

            sSql = string.Format(sSql, sTableName, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }

        /// <summary>
        /// Insert Cc Routing
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmCcRoute"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn, EmailCcRouteItem itmCcRoute)
        {
            // ID is not among the inserted columns. Duplicates are not checked here; CheckCcList
            // does that.
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "FLOW_GROUP", itmCcRoute.Flow_Group },
                    { "QUERY", itmCcRoute.Query },
                    { "CLAIM_CODE", itmCcRoute.Claim_Code },
                    { "EVENT",itmCcRoute.Event},
                    { "CC_GROUP_ID",itmCcRoute.Cc_Group_Id}
                };

            String sSql = @"INSERT INTO {0}(FLOW_GROUP,QUERY,CLAIM_CODE,EVENT,CC_GROUP_ID)  
                            VALUES("  + dbConn.ParamSyntax + "FLOW_GROUP," + dbConn.ParamSyntax + "QUERY,"+
                                        dbConn.ParamSyntax + "CLAIM_CODE,"+dbConn.ParamSyntax + 
                                        "EVENT," + dbConn.ParamSyntax + "CC_GROUP_ID)";

            sSql = string.Format(sSql, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }

        /// <summary>
        /// Insert Blank Row for New Cc Routing Grid
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn)
        {
            // Only FLOW_GROUP is written, as an empty string, and the other columns get whatever
            // the table supplies. GetCcList never matches this row until Update sets a flow group.
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "FLOW_GROUP", ""}
                };

            String sSql = @"INSERT INTO {0}(FLOW_GROUP)  
                            VALUES(" + dbConn.ParamSyntax + "FLOW_GROUP)";

            sSql = string.Format(sSql, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }

        /// <summary>
        /// Update The Cc Routing for Email Setup
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmCcRoute"></param>
        /// <returns></returns>
        public bool Update(ref DbConnect dbConn, EmailCcRouteItem itmCcRoute)
        {
            // All five rule columns are rewritten from the item in one statement matched by ID.
            // This is how the blank row from the parameterless Insert gets its values.
            Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    { "FLOW_GROUP", itmCcRoute.Flow_Group },
                    { "QUERY", itmCcRoute.Query },
                    { "CLAIM_CODE", itmCcRoute.Claim_Code },
                    { "EVENT",itmCcRoute.Event},
                    { "CC_GROUP_ID",itmCcRoute.Cc_Group_Id },
                    { "ID",itmCcRoute.ID}
                };

            String sSql = @"UPDATE {0} 
                           SET  FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP,"+
                                @"QUERY = " + dbConn.ParamSyntax + "QUERY,"+
                                @"CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE,"+
                                @"EVENT = " + dbConn.ParamSyntax + "EVENT,"+
                                @"CC_GROUP_ID = " + dbConn.ParamSyntax + "CC_GROUP_ID"+
                                @" WHERE ID = " + dbConn.ParamSyntax + "ID";

            sSql = string.Format(sSql, sTableName);

            return dbConn.ExecuteNonQuery(sSql, false, dctParams);
        }
        #endregion
    }
}
