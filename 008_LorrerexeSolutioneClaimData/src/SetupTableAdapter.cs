/*
 * Builds a pick list of people from SETUP for one company and looks up a person's report email.
 * GetSetupTable joins SETUP to EMPLOYEE and filters by company, termination date and the LVAPPR
 * ids. It then appends people from other companies returned by GetCrossSup and sorts the combined
 * list by display name. Both list reads go through the shared DbConnect and take their result from
 * dbConn.dbDataSet by table name. AddItem is used to grow the IEnumerable results, since
 * IEnumerable has no Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class SetupTableAdapter : BaseAdapter
    {
        private const string TableName = "SETUP";

        #region SELECT

        /// <summary>
        /// A row qualifies when the name is non-empty and the SETUP row has no company or the
        /// requested one; a null Company is sent as an empty string. Returns null if the main
        /// OpenTable fails, while a failed cross-company read adds nothing. With IsEnabledLvAppr
        /// off, no matches and no cross-company rows, the result is also null.
        /// </summary>
        public IEnumerable<SetupTableItem> GetSetupTable(ref DbConnect dbConn, Parameter prmSetup)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
            {
                {"EMPCOM", prmSetup.Query.Company ?? string.Empty}
            };

            // EMPNAME and NAME carry the same 'NAME [ID] ' text, built from trimmed values.
            string sSql = @"SELECT EMPID, LTRIM(RTRIM(EMPNAME)) + ' [' + LTRIM(RTRIM(EMPID)) +'] ' AS EMPNAME,
                            LTRIM(RTRIM(EMPNAME)) + ' [' + LTRIM(RTRIM(EMPID)) +'] ' AS NAME
                            FROM SETUP INNER JOIN EMPLOYEE EMP ON (SETUP.EMPID = EMP.EMP_NO)
                            WHERE (EMPNAME IS NOT NULL AND EMPNAME <>'') 
                            AND (SETUP.EMPCOM IS NULL OR SETUP.EMPCOM = " + dbConn.ParamSyntax + "EMPCOM)";

            IEnumerable<SetupTableItem> iSetupTableItems = null;
            
            // Unless ShowTerminated is set, only employees with no termination date, or one on or
            // after dtLogin, are kept. The date is written as a yyyy-MM-dd literal.
            if (!prmSetup.Query.ShowTerminated)
            {
                sSql += " AND ((EMP.TERMINATION_DATE IS NULL) OR " +
                       "(EMP.TERMINATION_DATE>='" + prmSetup.Query.dtLogin.ToString("yyyy-MM-dd") + "'))";
            }

            // With IsEnabledLvAppr off, the LVAPPR and LVAPPR2 ids are filtered out. With it on,
            // they are kept, and the branch below adds any that are missing. Both branches load
            // into the same dtEnableLvAppr table name.
            if (!prmSetup.Query.IsEnabledLvAppr)
            {
                sSql += " AND (EMPID <> 'LVAPPR' AND EMPID <> 'LVAPPR2') ";
                sSql += " ORDER BY EMPNAME";


                if (!dbConn.OpenTable(sSql, false, "dtEnableLvAppr", odbParams))
                {
                    return null;
                }

                DataTable tableSetupTableItem = dbConn.dbDataSet.Tables["dtEnableLvAppr"];
                if (tableSetupTableItem != null && tableSetupTableItem.Rows.Count > 0)
                {
                    iSetupTableItems = tableSetupTableItem.ToCollection<SetupTableItem>();
                }
            }
            else
            {
                sSql += " ORDER BY EMPNAME";

                if (!dbConn.OpenTable(sSql, false, "dtEnableLvAppr", odbParams))
                {
                    return null;
                }

                DataTable tableSetupTableItem = dbConn.dbDataSet.Tables["dtEnableLvAppr"];
                if (tableSetupTableItem != null && tableSetupTableItem.Rows.Count > 0)
                {
                    iSetupTableItems = tableSetupTableItem.ToCollection<SetupTableItem>();
                }

                // Makes sure LVAPPR and LVAPPR2 are present even without setup rows for them. If
                // the query matched nothing, the list starts empty here.
                if (iSetupTableItems == null) iSetupTableItems = Enumerable.Empty<SetupTableItem>();
                string[] sLvAppr = new string[] { "LVAPPR", "LVAPPR2" };
                // Each missing id gets an item whose name equals the id. For example, with no
                // SETUP row for LVAPPR2, the list gains one entry with sEmpID and sEmpName both
                // set to LVAPPR2.
                for (int c = 0; c < 2; c++)
                {
                    if (iSetupTableItems.Count(o => o.sEmpID == sLvAppr[c].ToString()) < 1)
                    {
                        SetupTableItem item = new SetupTableItem() { 
                            sEmpID = sLvAppr[c],
                            sEmpName = sLvAppr[c]
                        };

                        iSetupTableItems = iSetupTableItems.AddItem(item);
                    }
                }
            }

            // Cross-company rows are appended without checking for ids already in the list.
            IEnumerable<SetupTableItem> crossSups = GetCrossSup(ref dbConn, prmSetup);

            if (crossSups != null && crossSups.Any())
            {
                if (iSetupTableItems == null) iSetupTableItems = crossSups;
                else
                {
                    int iLen = crossSups.Count();
                    for (int n = 0; n < iLen; n++)
                    {
                        SetupTableItem cSup = crossSups.ElementAt(n);
                        iSetupTableItems = iSetupTableItems.AddItem(cSup);
                    }
                }
            }

            // The final sort by sEmpName supersedes the SQL ORDER BY once the two sources are
            // merged. Cross-company names start with the person's name too, so they sort in among
            // the rest.
            if (iSetupTableItems != null)
                iSetupTableItems = iSetupTableItems.OrderBy(edci => edci.sEmpName);

            return iSetupTableItems;
        }

        /// <summary>
        /// Lists SETUP people whose company differs from prmSetup.Query.Company and is not empty,
        /// with the display name 'NAME [ID]  [COMPANY] '. Company is passed as it is, so unlike
        /// GetSetupTable, a null value is not replaced by an empty string. Returns null on failure
        /// or when no rows are found.
        /// </summary>
        public IEnumerable<SetupTableItem> GetCrossSup(ref DbConnect dbConn, Parameter prmSetup)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
            {
                {"EMPCOM", prmSetup.Query.Company}
            };

            string sSql = @"SELECT EMPID, LTRIM(RTRIM(EMPNAME)) + ' [' + LTRIM(RTRIM(EMPID)) +'] ' + ' [' + LTRIM(RTRIM(EMPCOM)) +'] ' AS EMPNAME 
                            FROM SETUP WHERE EMPCOM <> " + dbConn.ParamSyntax + "EMPCOM " +
                            "AND (EMPCOM IS NOT NULL AND EMPCOM<>'') ";

            if (!dbConn.OpenTable(sSql, false, "dtSetupTableItem", odbParams))
            {
                return null;
            }

            DataTable tableSetupTableItem = dbConn.dbDataSet.Tables["dtSetupTableItem"];
            if (tableSetupTableItem != null && tableSetupTableItem.Rows.Count > 0)
            {
                return tableSetupTableItem.ToCollection<SetupTableItem>();
            }
            return null;
        }

        /// <summary>
        /// Returns REPEMAIL for the person id and company, or an empty string when ExecuteScalar
        /// reports failure. Both arguments are trimmed unchecked, so neither may be null.
        /// </summary>
        public string GetEmailAcc(ref DbConnect dbConn, string sEmpNo, string sEmpCom)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
            {
                {"EMPID", sEmpNo.Trim()},
                {"EMPCOM", sEmpCom.Trim()}
            };

            string sSql = "SELECT REPEMAIL FROM SETUP ";
            sSql += " WHERE EMPID = "+dbConn.ParamSyntax+"EMPID AND EMPCOM = "+dbConn.ParamSyntax+"EMPCOM ";

            string sEmail = string.Empty;
            return dbConn.ExecuteScalar(sSql, false, ref sEmail, odbParams) ? sEmail : string.Empty;
        }
        #endregion

        #region Parameter Class

        public class Parameter
        {
            public Query    Query = new Query();
            public Field    Field;
            public GroupBy  GroupBy;
            public OrderBy  OrderBy;
        }

        /// <summary>
        /// IsEnabledLvAppr and ShowTerminated default to false, so by default the LVAPPR ids are
        /// excluded and terminated employees are hidden.
        /// </summary>
        public class Query
        {
            public bool IsEnabledLvAppr;
            public bool ShowTerminated;
            public string Company;
            public DateTime dtLogin;
        }
        #endregion
    }
}
