/*
 * Reads and seeds EMAILSTYLE, a table of named CSS blocks used for email markup. GetEmailStyle
 * fetches one block's EMAIL_CSS text by id. GetAllEmailStyle hands back the raw DataTable of CSS
 * text and names. Insert adds one row named "Default Style" that holds a fixed style sheet.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailStyleAdapter : BaseAdapter
    {
        #region Email Style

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

        /// <summary>
        /// GetEmailStyle
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetEmailStyle(ref DbConnect dbConn, int id)
        {
            #region Query

            // The int id is bound as a named parameter, and its key must match the name written
            // after ParamSyntax in the WHERE clause.
            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("EMAIL_STYLE_ID", id);

            string sQuery = "SELECT EMAIL_CSS FROM EMAILSTYLE ";
                  sQuery += "WHERE EMAIL_STYLE_ID=" + dbConn.ParamSyntax + "EMAIL_STYLE_ID ";
            #endregion

            // The bool returned by ExecuteScalar is ignored. The caller gets whatever is left in
            // sResult, which starts as string.Empty, so a failed query and an unknown id look the
            // same.
            string sResult = string.Empty;
            dbConn.ExecuteScalar(sQuery, false, ref sResult, dicPars);

            return sResult;
        }

        public DataTable GetAllEmailStyle(ref DbConnect dbConn)
        {
            // Unlike the list readers in the other adapters, this one returns the table even when
            // it has zero rows. Null comes back when OpenTable fails.
            if (!dbConn.OpenTable("SELECT EMAIL_CSS,EMAIL_STYLE_NAME FROM EMAILSTYLE ", false, "dtStyle")) return null;

            return dbConn.dbDataSet.Tables["dtStyle"];
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn)
        {

            #region Fields/Values

            // The whole style sheet is a single-quoted SQL literal. It works only because the CSS
            // contains no single quotes, since one would end the literal early. The embedded \r\n
            // and \t characters are stored in the column as written. Each call adds another
            // "Default Style" row.
            string sQuery = "INSERT INTO EMAILSTYLE (EMAIL_STYLE_NAME,EMAIL_CSS) VALUES('Default Style',\r\n"
                            + "            '<style>.c-head { FONT: bold 8pt verdana; COLOR: black; BACKGROUND-COLOR: #ffd300 }\r\n"
	                        + "\t                .c-headx { FONT: bold 8pt verdana; COLOR: #ffffff; BACKGROUND-COLOR: white }\r\n"
	                        + "\t                .c-head1 { FONT: bold 10pt verdana; COLOR: #ffffff; BACKGROUND-COLOR: #c50000 }\r\n"
	                        + "\t                .c-headLight { FONT: bold 10pt verdana; COLOR: #000000; BACKGROUND-COLOR: darksalmon }\r\n"
	                        + "\t                .c-head2 { FONT: bold 10pt verdana; COLOR: #000000; BACKGROUND-COLOR: moccasin }\r\n"
	                        + "\t                .c-detail { BORDER-TOP: black 1px solid; FONT: bold 8pt verdana; COLOR: black; BORDER-BOTTOM: black 1px solid; BACKGROUND-COLOR: #ffffc0 }\r\n"
	                        + "\t                .c-detail_transparent { FONT: bold 8pt verdana; COLOR: #000000 }\r\n"
	                        + "\t                .c-detail_alternative { FONT: bold 8pt verdana; COLOR: black; BACKGROUND-COLOR: #ffffff }\r\n"
	                        + "\t                .c-detail_edit { FONT: bold 8pt verdana; COLOR: #000000; BACKGROUND-COLOR: #ffc080 }\r\n"
	                        + "\t                .c-foot { FONT: bold 8pt verdana; COLOR: black; BACKGROUND-COLOR: #e6e6fa }\r\n" 
		                    + "\t\t    </style>')";
            #endregion

            return dbConn.ExecuteNonQuery(sQuery, false);
        }
        #endregion
    }
}
