/*
 * Reads and seeds the claim news text in EMODULE_NEWS, filtering on CATEGORY 'CLM', and wraps the
 * text in a vmarquee div for display.
 */
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;



namespace Lorrerex.eSolution.eClaim.Data {
    public class NewsAdapter : BaseAdapter {
        public class Query {
            public Query() {
            }
        }

        public class Parameter {
            public NewsAdapter.Field Field;
            public NewsAdapter.GroupBy GroupBy;
            public NewsAdapter.OrderBy OrderBy;
            public NewsAdapter.Query Query = new NewsAdapter.Query();
        }
        /// <summary>
        /// strNews starts empty, so if the scalar read leaves it unset, the page gets an empty
        /// vmarquee div.
        /// </summary>
        public string GetClaimNews(ref DbConnect dbConn) {
            string strQuery;
            string strNews = string.Empty;
            strQuery = "select NEWS from EMODULE_NEWS where (CATEGORY='CLM')";
            dbConn.ExecuteScalar(strQuery, false, ref strNews);
            return "<div id='vmarquee'>" + strNews + "</div>";
        }
        /// <summary>
        /// Adds one fixed row: group MAIN, category CLM and the text NEWS.
        /// </summary>
        public bool Insert(ref DbConnect dbConn) {
            string strQuery;
            strQuery = "INSERT INTO EMODULE_NEWS (GROUP_ID,CATEGORY,NEWS) VALUES('MAIN','CLM','NEWS')";
            return dbConn.ExecuteNonQuery(strQuery, false);
        }

        /// <summary>
        /// Returns the SQL text without running it. COALESCE makes a null SUB_CATEGORY count as
        /// empty, so rows with a null or '' sub category both match.
        /// </summary>
        public string GetQueryString() {
            return "SELECT * FROM EMODULE_NEWS WHERE (CATEGORY='CLM') AND (COALESCE(SUB_CATEGORY, '')='')";
        }
    }
}
