/*
 * Manages EMAILROUTE rows, which link an event id to DEFAULT_FLOW entries and carry four alert and
 * routing flags. Most methods first resolve a flow group and query pair to DEFAULT_FLOW.AUTOID
 * values, either in a subquery or by loading them into the "dtFlow" table. They then read, insert
 * or delete routes for those ids. Existence checks use ExecuteScalar and compare the result with
 * zero. Reads load "dtRoute" into the connection's DataSet and map it to EmailRouteItem objects.
 * Insert and DeleteRoute build either one statement per flow id or an IN list of ids, and send the
 * result as a single batch through ExecuteNonQuery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Odbc;
using System.Data;
using System.Web;
using System.Web.UI;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailRouteAdapter : BaseAdapter
    {
      

        /// <summary>
        /// Inputs are trimmed before binding, so surrounding spaces do not prevent a match. A null
        /// argument throws here when Trim is called on it.
        /// </summary>
        public Boolean IsRouteExist(ref DbConnect dbConn,string sEventId,string sFlowGroup,string sQuery)
        {
            
            var diCriteria = new Dictionary<string, object>
			{
			 {"EVENT_FID",sEventId.Trim()},
			 {"FLOW_GROUP",sFlowGroup.Trim()},
			 {"QUERY",sQuery.Trim()},
             {"LEVEL",Convert.ToInt32(1)}
            
			};

            // Only the DEFAULT_FLOW row at level 1 is checked. LEVEL is bracketed so it is read as
            // a column name. The CASE expression turns the count into 1 or 0, which the caller
            // receives as true or false.
            String sSQLQuery = @" SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM EMAILROUTE 
                            WHERE EVENT_FID = " + dbConn.ParamSyntax + @"EVENT_FID 
                            AND DEFAULT_FLOW_FID =
                            (SELECT AUTOID FROM DEFAULT_FLOW WHERE FLOW_GROUP = " + dbConn.ParamSyntax + @"FLOW_GROUP 
                            AND QUERY = " + dbConn.ParamSyntax + @"QUERY AND [LEVEL] = " + dbConn.ParamSyntax + @"LEVEL )";

            Double dCount  = 0;

            dbConn.ExecuteScalar(sSQLQuery, false, out dCount, diCriteria);
            return dCount > 0;

          
        }

        /// <summary>
        /// The scalar read here is the first AUTOID selected for the group and query, not a count.
        /// The method returns true when that value is above zero.
        /// </summary>
        public Boolean IsDefaultFlowExist(ref DbConnect dbConn, string sFlowGroup,string sQuery){

            var diCriteria = new Dictionary<string, object>
			{
			 {"FLOW_GROUP",sFlowGroup.Trim()},
			 {"QUERY",sQuery.Trim()}
			};

            String sSQLQuery = "SELECT AUTOID FROM DEFAULT_FLOW WHERE FLOW_GROUP =" + dbConn.ParamSyntax +
                "FLOW_GROUP AND QUERY = " + dbConn.ParamSyntax + "QUERY";

            Double dCount = 0;

            dbConn.ExecuteScalar(sSQLQuery, false, out dCount, diCriteria);
            return dCount > 0;
 

        }

        /// <summary>
        /// The LEVEL value is pulled from DEFAULT_FLOW through a correlated subquery so that routes
        /// can be sorted by level, lowest first.
        /// </summary>
        public IEnumerable<EmailRouteItem> GetEmailRouteItem(ref DbConnect dbConn,string sFlowGroup,string sQuery,string sEventFid)
        {
            var sSQLQuery = @"SELECT EMAIL_ROUTE_ID,EMAIL_ALERT,EVENT_FID,ROUTE_TO_APPLICANT,ROUTE_TO_PREV_LEVEL,ROUTE_TO_NEXT_LEVEL,DEFAULT_FLOW_FID, ";
                   sSQLQuery +=  " (SELECT [LEVEL] FROM DEFAULT_FLOW WHERE AUTOID = EMAILROUTE.DEFAULT_FLOW_FID ) AS [LEVEL] ";
                   sSQLQuery +=  " FROM EMAILROUTE ";
                   sSQLQuery +=  " WHERE DEFAULT_FLOW_FID IN (SELECT AUTOID FROM DEFAULT_FLOW WHERE FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP AND QUERY = " + dbConn.ParamSyntax + "QUERY ) AND EVENT_FID = " + dbConn.ParamSyntax + "EVENT_FID ";
                   sSQLQuery +=  " ORDER BY [LEVEL] ";

            // A null or empty event id falls back to "1". For example, passing "" reads the routes
            // for event 1.
            string sEvent = string.IsNullOrEmpty(sEventFid) ? "1" : sEventFid;

            var diCriteria = new Dictionary<string, object>
			{
			 {"FLOW_GROUP",sFlowGroup},
			 {"QUERY",sQuery},
			 {"EVENT_FID",sEvent}
			};

            
            // Returns null both when the query fails and when it returns zero rows.
            if (!dbConn.OpenTable(sSQLQuery, false, "dtRoute", diCriteria)) return null;

            var tblParam = dbConn.dbDataSet.Tables["dtRoute"];

            if(tblParam != null && tblParam.Rows.Count > 0)
            {
                return tblParam.ToCollection<EmailRouteItem>();
            }

            return null;
        
        
        }

        /// <summary>
        /// Reads every route without any filter or parameters. EMAIL_ROUTE_ID is not selected, so
        /// this query supplies no route id to the mapped items.
        /// </summary>
        public IEnumerable<EmailRouteItem> GetAllEmailRouteItem(ref DbConnect dbConn)
        {

            if (!dbConn.OpenTable("SELECT EMAIL_ALERT,EVENT_FID,ROUTE_TO_APPLICANT,ROUTE_TO_PREV_LEVEL,ROUTE_TO_NEXT_LEVEL,DEFAULT_FLOW_FID FROM EMAILROUTE ", "dtRoute")) return null;
            var tblParam = dbConn.dbDataSet.Tables["dtRoute"];
            if (tblParam != null && tblParam.Rows.Count > 0)
            {
                return tblParam.ToCollection<EmailRouteItem>();
            }
            return null;
         
        }

      

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Query is a struct here, so the Parameter field holds a value whose fields start at zero
        /// and null.
        /// </summary>
        public struct Query
        {
          
            public Int32 EmailHeaderId;
            public String EmailHeaderName;
            public String EmailHeaderTitle;
        }

        /// <summary>
        /// Takes the route id as a string and returns the ExecuteNonQuery result directly, without
        /// copying the error into ErrMsg.
        /// </summary>
        public Boolean Delete(ref DbConnect dbConn, String sId)
        {
            var diCriteria = new Dictionary<String, Object> 
			{ 
			    { "EMAIL_ROUTE_ID", sId }
			};

            string sSQLQuery = "DELETE FROM EMAILROUTE WHERE EMAIL_ROUTE_ID = "
                + dbConn.ParamSyntax + "EMAIL_ROUTE_ID";

            return dbConn.ExecuteNonQuery(sSQLQuery, false, diCriteria);
        }

        /// <summary>
        /// Deletes one event's routes across every DEFAULT_FLOW row that matches the group and
        /// query. The flow ids are looked up first and then placed into the DELETE statement.
        /// </summary>
        public Boolean DeleteRoute(ref DbConnect dbConn,string sFlowGroup,string sQuery,string sEventFid)
        {
            /*Delete from EmailRoute Table*/
            var diCriteria = new Dictionary<String, Object> 
			{ 
                {"FLOW_GROUP",sFlowGroup.Trim()},
			    {"QUERY",sQuery.Trim()}
            };

            String sSQLQuery = "SELECT AUTOID FROM DEFAULT_FLOW WHERE FLOW_GROUP =" + dbConn.ParamSyntax +
                 "FLOW_GROUP AND QUERY = " + dbConn.ParamSyntax + "QUERY";

            if (!(dbConn.OpenTable(sSQLQuery, false, "dtFlow", diCriteria)))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
            {


                var dtbFlow = dbConn.dbDataSet.Tables["dtFlow"];

                diCriteria = new Dictionary<String, Object> 
			    { 
			        { "EVENT_FID", sEventFid.Trim() }
			    };


                // The {0} placeholder receives the comma-joined flow ids below through
                // String.Format, so the ids become part of the SQL text rather than bound
                // parameters.
                sSQLQuery = "DELETE FROM EMAILROUTE WHERE DEFAULT_FLOW_FID IN ({0}) AND EVENT_FID = "
                    + dbConn.ParamSyntax + "EVENT_FID";


                if(dtbFlow.Rows.Count > 0)
                {
                    String sFlowFId = String.Empty;

                    foreach (DataRow drw in dtbFlow.Rows)
                        sFlowFId += drw["AUTOID"].ToString().Trim() + ",";

                    // Drops the trailing comma. For AUTOIDs 4 and 7 the text becomes "4,7", and
                    // the clause reads IN (4,7).
                    sFlowFId = sFlowFId.Substring(0, sFlowFId.Length - 1);

                    sSQLQuery = String.Format(sSQLQuery, sFlowFId);

                }

                var itm = new EmailRouteItem();
                var oArray = new Object[] { true, itm, "Delete Email Route" };
                if (!dbConn.ExecuteNonQuery(sSQLQuery, false, diCriteria, oArray))
                {
                    ErrMsg = dbConn.ErrMsg;
                    return false;
                }

                return true;

               
            }
          

        }


        /// <summary>
        /// Adds one route for the given event to each DEFAULT_FLOW row that matches the group and
        /// query, with all four flags set to true.
        /// </summary>
        public Boolean Insert(ref DbConnect dbConn,string sFlowGroup, string sQuery,string sEventId)
        {
            var diCriteria = new Dictionary<String, Object> 
			{
			 {"FLOW_GROUP",sFlowGroup.Trim()},
			 {"QUERY",sQuery.Trim()}
			};

            String sSQLQuery = "SELECT AUTOID FROM DEFAULT_FLOW WHERE FLOW_GROUP =" + dbConn.ParamSyntax +
                "FLOW_GROUP AND QUERY = " + dbConn.ParamSyntax + "QUERY";

            if (!(dbConn.OpenTable(sSQLQuery, false, "dtFlow", diCriteria)))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
            {
               

                var dtbFlow = dbConn.dbDataSet.Tables["dtFlow"];

                string sSqlEmailRoute = string.Empty;
                if (dtbFlow.Rows.Count > 0)
                {
                    diCriteria = new Dictionary<String, Object>();

                    for (int i = 0; i < dtbFlow.Rows.Count; i++)
                    {
                        // Each parameter name carries the row index so the batched statements do
                        // not share names. Two flow rows give DEFAULT_FLOW_FID0 and
                        // DEFAULT_FLOW_FID1, and two INSERT statements joined by semicolons.
                        diCriteria.Add("DEFAULT_FLOW_FID" + i, dtbFlow.Rows[i]["AUTOID"].ToString());
                        diCriteria.Add("EVENT_FID" + i, sEventId.Trim());
                        diCriteria.Add("EMAIL_ALERT" + i,true.ToDbBoolean().Value);
                        diCriteria.Add("ROUTE_TO_APPLICANT" + i, true.ToDbBoolean().Value);
                        diCriteria.Add("ROUTE_TO_PREV_LEVEL" + i,true.ToDbBoolean().Value);
                        diCriteria.Add("ROUTE_TO_NEXT_LEVEL" + i,true.ToDbBoolean().Value);

                        sSqlEmailRoute += "INSERT INTO EMAILROUTE(DEFAULT_FLOW_FID,EVENT_FID,EMAIL_ALERT,ROUTE_TO_APPLICANT,ROUTE_TO_PREV_LEVEL,ROUTE_TO_NEXT_LEVEL) ";
                        sSqlEmailRoute = sSqlEmailRoute + @"VALUES (
                            " + dbConn.ParamSyntax + @"DEFAULT_FLOW_FID" + i + "," + dbConn.ParamSyntax + @"EVENT_FID" + i + "," + dbConn.ParamSyntax +
                            "EMAIL_ALERT" + i + "," + dbConn.ParamSyntax + "ROUTE_TO_APPLICANT" + i + "," + dbConn.ParamSyntax + @"ROUTE_TO_PREV_LEVEL" + i + "," +
                            dbConn.ParamSyntax + @"ROUTE_TO_NEXT_LEVEL" + i + ");";
                        
                    }

                }

                // The whole batch runs in one ExecuteNonQuery call. A failure here is returned
                // without setting ErrMsg, unlike a failure of the lookup above.
                return dbConn.ExecuteNonQuery(sSqlEmailRoute, false, diCriteria);

            }
        }

        /// <summary>
        /// Every column, including EVENT_FID and DEFAULT_FLOW_FID, is overwritten from the item,
        /// and the row is matched by EMAIL_ROUTE_ID. On failure, ErrMsg receives the connection's
        /// error.
        /// </summary>
        public Boolean Update(ref DbConnect dbConn, EmailRouteItem itmEmailRoute)
        {
            var diCriteria = new Dictionary<String, Object> 
			{
				{ "EMAIL_ALERT", itmEmailRoute.bEmailAlert },
                { "EVENT_FID", itmEmailRoute.iEventFID },
                { "ROUTE_TO_APPLICANT", itmEmailRoute.bRouteToApp },
                { "ROUTE_TO_PREV_LEVEL", itmEmailRoute.bRouteToPrevLevel },
                {  "ROUTE_TO_NEXT_LEVEL", itmEmailRoute.bRouteToNextLevel },
                {  "DEFAULT_FLOW_FID", itmEmailRoute.iDefaultFlowFID },
                { "EMAIL_ROUTE_ID", itmEmailRoute.iEmailRouteID }
			};

            var sSqlInDetails = "update EMAILROUTE set EMAIL_ALERT = " + dbConn.ParamSyntax + "EMAIL_ALERT"
                +",EVENT_FID = " + dbConn.ParamSyntax + "EVENT_FID "
                + @",ROUTE_TO_APPLICANT = " + dbConn.ParamSyntax + "ROUTE_TO_APPLICANT "
                + @",ROUTE_TO_PREV_LEVEL = " + dbConn.ParamSyntax + "ROUTE_TO_PREV_LEVEL "
                + @",ROUTE_TO_NEXT_LEVEL = " + dbConn.ParamSyntax + "ROUTE_TO_NEXT_LEVEL "
                + @",DEFAULT_FLOW_FID = " + dbConn.ParamSyntax + "DEFAULT_FLOW_FID "
                + @" where EMAIL_ROUTE_ID = " + dbConn.ParamSyntax + "EMAIL_ROUTE_ID";

            var oArray = new Object[] { true, itmEmailRoute, "Update Email Route" };
			if (!dbConn.ExecuteNonQuery(sSqlInDetails, false, diCriteria,oArray))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else return true;
        }
    }
}
