/*
 * Reads and writes sub-claim rows in the shared CODE table, where CATEGORY 'SUB' marks a sub-claim
 * and MAPCLAIM links it to its parent claim code. Most methods take the caller's DbConnect by ref
 * and build SQL from dbConn.ParamSyntax placeholders plus a parameter dictionary. On a failed
 * query or command they copy dbConn.ErrMsg into ErrMsg and return null or false. Query results
 * land in dbConn.dbDataSet under the table name "dtSubClaim". Insert adds a blank sub-claim row
 * that Update can later fill in by ID.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class SubClaimAdapter : BaseAdapter
    {
        /// <summary>
        /// Lists sub-claims ordered by parent claim then code, with SUBCLAIM built as trimmed
        /// "MAPCLAIM - CODE", for example "MED - GP". The {0} slot in the SQL receives the optional
        /// filters.
        /// </summary>
        public DataTable GetSubClaim(ref DbConnect dbConn, string sClaimCode = null, string sPrefixCode = null)
        {
            string sql = @"SELECT ID,BENEFIT_SCHEME,MAPCLAIM,CODE,[DESC],MAXBF,MAPFIELD,FORMULA,METHOD,DAY,
                        LTRIM(RTRIM(MAPCLAIM)) + ' - ' + LTRIM(RTRIM(CODE)) AS SUBCLAIM,CATEGORY,PERCENTS
                        FROM CODE WHERE CATEGORY = 'SUB' {0} 
                        ORDER BY MAPCLAIM,CODE";

            string sCondition = string.Empty;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();

            // The filter is added only for a non-empty claim code, so null or "" returns
            // sub-claims under every claim.
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                sCondition += "AND MAPCLAIM=" + dbConn.ParamSyntax + "MAPCLAIM";
                dictParam.Add("MAPCLAIM", sClaimCode);
            }

            if (!string.IsNullOrEmpty(sPrefixCode))
            {
                // A non-empty sPrefixCode only switches this filter on. The excluded pattern comes
                // from EClaimSession.IgnorePrefixCode wrapped in % wildcards, so any description
                // containing that text is dropped.
                sCondition += " AND [DESC] NOT LIKE " + dbConn.ParamSyntax + "IGNOREPREFIX";
                dictParam.Add("IGNOREPREFIX", "%" + EClaimSession.IgnorePrefixCode + "%");
            }

            // Formatting with "" is still needed when no filter applies, otherwise the literal
            // "{0}" would stay in the SQL.
            sql = !string.IsNullOrEmpty(sCondition) ? String.Format(sql, sCondition) : String.Format(sql, "");

            // The returned table lives in the connection's DataSet, so later loads under the same
            // name on that connection can affect it.
            if (!dbConn.OpenTable(sql, false, "dtSubClaim", dictParam))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtSubClaim"];
        }

        /// <summary>
        /// Hides BaseAdapter's Query with fields that mirror the CODE columns read above.
        /// </summary>
        public new class Query
        {
            public int Id;
            public string BenefitScheme;
            public string MapClaim;
            public string Code;
            public string Desc;
            public Double MaxBf;
            public string MapField;
            public string Formula;
            public string Methos;
        }

        /// <summary>
        /// Bundles the query values with field, ordering and grouping choices. OrderBy here
        /// resolves to the nested enum below.
        /// </summary>
        public new class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
        }

        public enum OrderBy
        {
            CategoryCode
        }

        /// <summary>
        /// Matches on CODE alone, so a code used under several parent claims returns one ID row per
        /// match, and an empty table means the code is free.
        /// </summary>
        public DataTable GetSubClaim(ref DbConnect dbConn, SubClaimItem itmSubClaim)
        {
            string sql = "SELECT ID " +
                         "FROM CODE " +
                         "WHERE CATEGORY = 'SUB' " +
                         "AND CODE = " + dbConn.ParamSyntax + "CODE";

            Dictionary<string, object> dictParam = new Dictionary<string, object> 
            { 
                { "CODE", itmSubClaim.sCode } 
            };

            if (!dbConn.OpenTable(sql, false, "dtSubClaim", dictParam))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtSubClaim"];
        }

        /// <summary>
        /// Builds the fixed lookup of charging methods stored in the METHOD column. The leading
        /// empty pair gives a blank choice.
        /// </summary>
        public DataTable GetSubClaimMethodTable()
        {
            TsList<MethodTableItem> tlMethodTable = new TsList<MethodTableItem>
            {
                new MethodTableItem("",""),
                new MethodTableItem("D","Per Day"),
                new MethodTableItem("R","Per Record"),
                new MethodTableItem("T","Per Transaction"),
                new MethodTableItem("M","Per Month"),
                new MethodTableItem("Y","Per Year"),
                new MethodTableItem("O","Once Per Year"),
                new MethodTableItem("PM","Once Per Month"),
                new MethodTableItem("BY","Block Year")
            };

            // The assignment relies on a conversion from TsList to DataTable. The columns are then
            // renamed so that callers can bind to ID and NAME.
            DataTable dtMethodTable = tlMethodTable;
            dtMethodTable.Columns[0].ColumnName = "ID";
            dtMethodTable.Columns[1].ColumnName = "NAME";

            return dtMethodTable;
        }

        /// <summary>
        /// Overwrites every editable column of the row with the matching ID. The DAY column takes
        /// sBlockYear.
        /// </summary>
        public bool Update(ref DbConnect dbConn, SubClaimItem itmSubClaim)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>
                {
                    {"BENEFIT_SCHEME",itmSubClaim.sBenefitScheme},
                    {"MAPCLAIM",itmSubClaim.sMapClaim},
                    {"CODE",itmSubClaim.sCode},
                    {"DESC",itmSubClaim.sDesc},
                    {"MAXBF",itmSubClaim.dMaxClaim},
                    {"MAPFIELD",itmSubClaim.sAllowanceCode},
                    {"FORMULA",itmSubClaim.sFormula},
                    {"METHOD",itmSubClaim.sMethod},
                    {"DAY",itmSubClaim.sBlockYear},
                    {"ID",itmSubClaim.Id}
                };

            // The {0} slot after DAY takes the optional PERCENTS assignment. The WHERE clause is
            // not affected by it.
            string strSQL = @"update CODE set BENEFIT_SCHEME = " + dbConn.ParamSyntax + @"BENEFIT_SCHEME,MAPCLAIM = " + dbConn.ParamSyntax + @"MAPCLAIM ,CODE = " + dbConn.ParamSyntax + @"CODE,[DESC] = " + dbConn.ParamSyntax + @"DESC,MAXBF = " + dbConn.ParamSyntax + @"MAXBF,MAPFIELD = " + dbConn.ParamSyntax + @"MAPFIELD,FORMULA = " + dbConn.ParamSyntax + @"FORMULA,METHOD = " + dbConn.ParamSyntax + @"METHOD,DAY = " + dbConn.ParamSyntax + @"DAY{0} where ID = " + dbConn.ParamSyntax + "ID";

            //Edit SubClaim Default Value
            if (EClaimSession.SubClaimDefaultValue && !double.IsNaN(itmSubClaim.dDefault))
            {
                // PERCENTS is written only when the default-value feature is on and dDefault is a
                // number. NaN means no default, so the stored percentage is kept.
                dictParam.Add("PERCENTS", itmSubClaim.dDefault);
                strSQL = String.Format(strSQL, ",PERCENTS = " + dbConn.ParamSyntax + "PERCENTS");
            }
            else
            {
                strSQL = String.Format(strSQL, "");
            }

            // These values go to dbConn's logging along with the command.
            object[] objLogParams = new object[] { true, itmSubClaim, "Update Sub Claim" };
            if (!dbConn.ExecuteNonQuery(strSQL, false, dictParam, objLogParams))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a placeholder sub-claim whose CODE is a single space, to be filled in later through
        /// Update. This method returns the command result directly and leaves ErrMsg untouched.
        /// </summary>
        public bool Insert(ref DbConnect dbConn)
        {
            String sql = "INSERT INTO CODE(CATEGORY,CODE) VALUES ('SUB',' ')";
            return dbConn.ExecuteNonQuery(sql, false);
        }

        public bool Delete(ref DbConnect dbConn, String sId)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>
            {
                { "ID", sId }
            };

            String sql = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID";

            object[] objLogParams = new object[] { true, new SubClaimItem(), "Delete Sub Claim"};
            if (!dbConn.ExecuteNonQuery(sql, false, dictParam,objLogParams))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes every sub-claim under a parent claim. The value named CODE is compared with
        /// MAPCLAIM, not with the sub-claim's own CODE.
        /// </summary>
        public bool DeleteBasedOnCode(ref DbConnect dbConn, String sCode)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>
            {
                { "CODE", sCode },
                { "CATEGORY", "SUB" }
            };

            String sql = "DELETE FROM CODE " +
                        "WHERE MAPCLAIM = " + dbConn.ParamSyntax + "CODE " +
                        "AND CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";
            if (!dbConn.ExecuteNonQuery(sql, false, dictParam))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when at least one sub-claim in sCategory under sMapClaim has a non-empty
        /// BENEFIT_SCHEME. A code can narrow the check to one sub-claim. sMapClaim and sCategory
        /// must not be null because Trim is called on them.
        /// </summary>
        public bool IsSubClaimWithBenefitScheme(ref DbConnect dbConn, string sSubCode, string sCategory, string sMapClaim)
        {
            // A blank or whitespace-only parent claim gives false without querying.
            if (!string.IsNullOrEmpty(sMapClaim.Trim()))
            {
                Dictionary<string, object> dictParam = new Dictionary<string, object>
            {   
                {"MAPCLAIM", sMapClaim.Trim()},
                { "CATEGORY", sCategory.Trim() }
                  
            };

                string sql = @"SELECT CASE WHEN COUNT(BENEFIT_SCHEME)>0 THEN 1 ELSE 0 END
                                FROM CODE WHERE CATEGORY = " + dbConn.ParamSyntax + @"CATEGORY
                                AND MAPCLAIM =" + dbConn.ParamSyntax + @"MAPCLAIM
                                AND (BENEFIT_SCHEME IS NOT NULL AND BENEFIT_SCHEME<>'') ";

                if (!string.IsNullOrEmpty(sSubCode))
                {
                    dictParam.Add("CODE", sSubCode.Trim());
                    sql += "AND CODE = " + dbConn.ParamSyntax + "CODE";
                }

                // dResult stays 0 if the scalar is not read, which yields false.
                double dResult = 0;
                dbConn.ExecuteScalar(sql, false, ref dResult, dictParam);
                return dResult > 0;
            }
            return false;
        }
    }

}
