/*
 * Sets up claim codes from a quick setup screen. It works on MED rows in the CODE table, their
 * sub-claim rows, the ADDSETTING rows tied to benefit schemes, and group fields with their
 * columns. It also edits a template XML file. CheckColumnExist adds the INSTALL_KEY, WITHGST and
 * WITHSUBCLAIM columns that InsertClaim writes, and the existence checks query by code and install
 * key. InsertNewGroupFieldColumn chains three steps: InsertGroupField, then GetInsertedRecord to
 * read back the group ID, then InsertGroupColumn. ProcessXml loads the template through
 * GetMenuXmlDoc, drops template nodes to match the GST and sub-claim choices, renames the
 * TemplateInfo entry, and saves over the same file.
 */
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Summary description for QuickSetupAdapter.
    /// </summary>
    public class QuickSetupAdapter : BaseAdapter
    {
        #region "Read functions..."

        /// <summary>
        /// Function to Open Medical Code
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public DataTable GetMedCode(ref DbConnect dbConn)
        {
            // Returns null when the open fails. Otherwise it returns the table stored as dtMed in
            // the connection's data set.
            if (!dbConn.OpenTable("SELECT * FROM CODE WHERE CATEGORY = 'MED' ", false, "dtMed"))
            {
                return null;
            }
            return dbConn.dbDataSet.Tables["dtMed"];
        }

        #endregion

        #region "Insert functions"

        /// <summary>
        /// Insert into claim table
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="prmQs"></param>
        /// <returns></returns>
        public bool InsertClaim(ref DbConnect dbConn, Parameter prmQs)
        {

            // Code and Desc are trimmed, so both must be non-null. The other values are written as
            // given. Each key matches a placeholder name in the statement below.
            Dictionary<string, object> dnParam = new Dictionary<string, object>()
            {
                {"CODE", prmQs.Query.Code.Trim()}, {"DESC", prmQs.Query.Desc.Trim()},
                {"CATEGORY",prmQs.Query.Category}, {"METHOD",prmQs.Query.Method},
                {"TEMPLATE_FILE",prmQs.Query.TemplateFile}, {"FLOW_GROUP",prmQs.Query.FlowGroup},
                {"PROCESS_METHOD",prmQs.Query.ProcessMehtod},{"INCLUDE_PENDING",prmQs.Query.IncludePending},
                {"IS_TRANSPORT_CLAIM",prmQs.Query.IsTransportClaim},{"INSTALL_KEY",prmQs.Query.Key},
                {"WITHGST",prmQs.Query.WithGst },{"WITHSUBCLAIM",prmQs.Query.WithSubClaim}
            };
            // DESC is bracketed because it is an SQL keyword. INSTALL_KEY, WITHGST and
            // WITHSUBCLAIM must already exist on CODE, which CheckColumnExist ensures. The column
            // list and the VALUES list must stay in the same order.
            var sInsert = "INSERT INTO CODE (CODE,[DESC],CATEGORY,METHOD,TEMPLATE_FILE,FLOW_GROUP,PROCESS_METHOD,INCLUDE_PENDING,IS_TRANSPORT_CLAIM,INSTALL_KEY,WITHGST,WITHSUBCLAIM) " +
                           "values (" + dbConn.ParamSyntax + "CODE," + dbConn.ParamSyntax + "DESC," + dbConn.ParamSyntax + "CATEGORY," + dbConn.ParamSyntax + "METHOD," + dbConn.ParamSyntax + "TEMPLATE_FILE," + dbConn.ParamSyntax + "FLOW_GROUP," + dbConn.ParamSyntax + "PROCESS_METHOD," +
                           dbConn.ParamSyntax + "INCLUDE_PENDING," + dbConn.ParamSyntax + "IS_TRANSPORT_CLAIM," + dbConn.ParamSyntax + "INSTALL_KEY," + dbConn.ParamSyntax +
                           "WITHGST," + dbConn.ParamSyntax + "WITHSUBCLAIM)";
            return dbConn.ExecuteNonQuery(sInsert, false, dnParam);
        }

        /// <summary>
        /// To delete from claim code table
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sInstallKey"></param>
        /// <returns></returns>
        public bool DeleteClaim(ref DbConnect dbConn, string sClaimCode,string sInstallKey)
        {
            // The claim code is bound under the name MEDICAL_CODE but compared with the CODE
            // column. Category is fixed to MED, so only a medical code row with both the same code
            // and the same install key is removed.
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "MEDICAL_CODE", sClaimCode.Trim() }, { "INSTALL_KEY", sInstallKey.Trim() } ,{"CATEGORY","MED"} };
            var sQuery = "DELETE FROM CODE " + 
                            "WHERE CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE " + 
                            "AND INSTALL_KEY = " + dbConn.ParamSyntax + "INSTALL_KEY " + 
                            "AND CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";
            return dbConn.ExecuteNonQuery(sQuery, false, dnParam);
        }

        /// <summary>
        /// TO delete from Addsetting table
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sBenScheme"></param>
        /// <returns></returns>
        public bool DeleteAddSetting(ref DbConnect dbConn, string sClaimCode, string sBenScheme)
        {
            // Only ADDSETTING rows with category CLM and category code MED for this code are
            // targeted. The benefit scheme filter is added below.
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "CODE", sClaimCode.Trim() } 
                                                                                    ,{ "CATEGORY","CLM"} ,{"CATEGORY_CODE","MED"} 
                                                                                    
                                                                                   };
            var sBenSchemeParams = new List<string>();
            // A null scheme list becomes an empty string, which splits into one empty entry, so
            // the IN list always has at least one placeholder.
            var sSchemes = (sBenScheme ?? string.Empty).Split(',');
            for (var iLoop = 0; iLoop < sSchemes.Length; iLoop++)
            {
                // Each scheme is trimmed, stripped of single quotes, and trimmed again. For
                // example, " 'A', ' B'" gives BENEFIT_SCHEME0 = "A" and BENEFIT_SCHEME1 = "B". The
                // index suffix keeps the parameter names unique.
                dnParam.Add("BENEFIT_SCHEME" + iLoop, sSchemes[iLoop].Trim().Trim('\'').Trim());
                sBenSchemeParams.Add(dbConn.ParamSyntax + "BENEFIT_SCHEME" + iLoop);
            }
            var sQuery = "DELETE FROM ADDSETTING " +
                           "WHERE CODE = " + dbConn.ParamSyntax + "CODE " +
                           "AND CATEGORY = " + dbConn.ParamSyntax + "CATEGORY " +
                           "AND CATEGORY_CODE = " + dbConn.ParamSyntax + "CATEGORY_CODE " +
                           "AND BENEFIT_SCHEME IN (" + string.Join(",", sBenSchemeParams) + ")";
            return dbConn.ExecuteNonQuery(sQuery, false, dnParam);
        }
        /// <summary>
        /// To delete Subclaim
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <returns></returns>
        public bool DeleteSubClaim(ref DbConnect dbConn, string sClaimCode, string sSubClaimCategoryCode)
        {
            // Matches on MAPCLAIM, not CODE. Rows made by InsertSubClaim's non-transport branch
            // carry the claim code in MAPCLAIM with category SUB. The transport branch's rows
            // carry MAPCLAIM 'TRANS', so they match only when 'TRANS' is passed as the claim code.
            // The category value is used untrimmed.
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "MAPCLAIM", sClaimCode.Trim() } ,{ "CATEGORY", sSubClaimCategoryCode}};
            var sQuery = "DELETE FROM CODE " +
                           "WHERE MAPCLAIM = " + dbConn.ParamSyntax + "MAPCLAIM " +
                           "AND CATEGORY = " + dbConn.ParamSyntax + "CATEGORY " ;
            return dbConn.ExecuteNonQuery(sQuery, false, dnParam);
        }
        /// <summary>
        /// To delete all Groupfield
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <returns></returns>
        public bool DeleteGroupField(ref DbConnect dbConn, string sClaimCode)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() { { "CLAIM_CODE", sClaimCode.Trim() } };
            // Two statements run in one batch, and one CLAIM_CODE parameter serves both. The
            // columns go first because their subquery finds the group IDs through
            // ECLAIM_GROUPFIELD. If the groups were deleted first, the subquery would return
            // nothing and the columns would be left behind.
            var sQuery = "DELETE FROM GROUPFIELD_COLUMN WHERE GROUPFIELD_FID " +
                                "IN(SELECT GROUP_ID FROM ECLAIM_GROUPFIELD WHERE CLAIM_CODE=" + dbConn.ParamSyntax + "CLAIM_CODE);" +
                           "DELETE FROM ECLAIM_GROUPFIELD WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE;";
            return dbConn.ExecuteNonQuery(sQuery, false, dnParam);
        }




        /// <summary>
        /// To check record exist
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sInstallKey"></param>
        /// <returns></returns>
        public bool RecordExist(ref DbConnect dbConn, string sClaimCode,string sInstallKey)
        {
            // A blank code or key returns false without querying, and a null one throws on Trim.
            // The code comparison here is exact and the category is fixed to MED.
            if (!string.IsNullOrEmpty(sClaimCode.Trim()) && !string.IsNullOrEmpty(sInstallKey.Trim()))
            {
                Dictionary<string, object> dnParam = new Dictionary<string, object>(){{"CODE",sClaimCode.Trim()},{"INSTALL_KEY",sInstallKey.Trim()}};
                var sQuery = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END " +
                                "FROM CODE WHERE CATEGORY = 'MED' " +
                                "AND CODE = " + dbConn.ParamSyntax + "CODE " +
                                "AND INSTALL_KEY = " + dbConn.ParamSyntax + "INSTALL_KEY";

                double dResult = 0;
                // A failed query also returns false, so callers cannot tell a query failure from a
                // missing record.
                if (!dbConn.ExecuteScalar(sQuery, false, ref dResult, dnParam)) return false;
                return dResult > 0;

            }
            return false;
        }

        /// <summary>
        /// To check whether the claim code exist or not
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <returns></returns>
        public bool IsClaimCodeExist(ref DbConnect dbConn, string sClaimCode)
        {
            if (!string.IsNullOrEmpty(sClaimCode.Trim()))
            {
                // Both sides are upper-cased, so "med01" matches a stored "MED01". Unlike
                // RecordExist, the install key is ignored, so any MED row with that code counts.
                Dictionary<string, object> dnParam = new Dictionary<string, object>(){{"CODE",sClaimCode.Trim().ToUpper()},{"CATEGORY","MED"}};
                var sQuery = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END " +
                                "FROM CODE WHERE CATEGORY = " + dbConn.ParamSyntax + "CATEGORY "+
                                "AND UPPER(CODE) = " + dbConn.ParamSyntax + "CODE";

                double dResult = 0;
                if (!dbConn.ExecuteScalar(sQuery, false, ref dResult, dnParam)) return false;
                return dResult > 0;

            }
            return false;
        }

        /// <summary>
        /// To check whether the colmn (install_key) is exist or not
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool CheckColumnExist(ref DbConnect dbConn)
        {
            // Three IF NOT EXISTS blocks each add one column to CODE only when SYSTEM.COLUMNS
            // lacks it. Once all three exist, running the script again changes nothing. The
            // columns are INSTALL_KEY as CHAR(255), and WITHGST and WITHSUBCLAIM as LOGICAL. The
            // result reports whether the script ran, not whether anything was added.
            var sQuery = "IF NOT EXISTS (SELECT * FROM SYSTEM.COLUMNS WHERE PARENT = 'CODE' and Name = 'INSTALL_KEY') " +
                            "THEN ALTER TABLE [CODE] \t" +
                            "ADD COLUMN [INSTALL_KEY] CHAR(255);  " +
                            "END IF;" +
                            "IF NOT EXISTS (SELECT * FROM SYSTEM.COLUMNS WHERE PARENT = 'CODE' and Name = 'WITHGST') " +
                            "THEN ALTER TABLE [CODE] \t" +
                            "ADD COLUMN [WITHGST] LOGICAL;  " +
                            "END IF;" +
                            "IF NOT EXISTS (SELECT * FROM SYSTEM.COLUMNS WHERE PARENT = 'CODE' and Name = 'WITHSUBCLAIM') " +
                            "THEN ALTER TABLE [CODE] \t" +
                            "ADD COLUMN [WITHSUBCLAIM] LOGICAL;  " +
                            "END IF;" +
                            "";
            
            return dbConn.ExecuteNonQuery(sQuery,false);
        }

        /// <summary>
        /// Insert subclaim
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="bWithGst"></param>
        /// <param name="bIsTransportClaim"></param>
        public void InsertSubClaim(ref DbConnect dbConn, string sClaimCode, bool bWithGst,bool bIsTransportClaim)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>();
            var sQeury = string.Empty;
            // A non-transport claim gets one sub-claim row coded "SUB_" plus the claim code,
            // mapped back through MAPCLAIM. For example, "DENT" with GST gives code SUB_DENT and
            // the formula "CURRENCY1+GST_AMOUNT=EMPLOYER_AMOUNT;". Without GST the formula is
            // empty. The claim code is used untrimmed.
            if (!bIsTransportClaim)
            {
                var sFormula = bWithGst ? "CURRENCY1+GST_AMOUNT=EMPLOYER_AMOUNT;" : string.Empty;
                dnParam.Add("CATEGORY", "SUB");
                dnParam.Add("MAPCLAIM", sClaimCode);
                dnParam.Add("CODE", "SUB_" + sClaimCode);
                dnParam.Add("DESC", "Sub Claim's description");
                dnParam.Add("FORMULA",sFormula);

                sQeury = "INSERT INTO CODE(CATEGORY,MAPCLAIM,CODE,[DESC],FORMULA) " +
                         "VALUES (" + dbConn.ParamSyntax + "CATEGORY," + dbConn.ParamSyntax + "MAPCLAIM," + dbConn.ParamSyntax + "CODE," + dbConn.ParamSyntax + "DESC," + dbConn.ParamSyntax + "FORMULA)";
                dbConn.ExecuteNonQuery(sQeury, false, dnParam);

               
            }
            else
            {
                // A transport claim gets three fixed SUB rows mapped to TRANS, each with method M.
                // Their codes are TRS_ERP, TRS_MIL and TRS_PAR, and only TRS_MIL carries a formula
                // string. The _1 to _3 suffixes on the keys must match the placeholders built in
                // the loop.
                Dictionary<string, object> dnParam1 = new Dictionary<string, object>()
                {
                    {"CATEGORY_1","SUB"},{"MAPCLAIM_1","TRANS"},{"CODE_1","TRS_ERP"},{"DESC_1","ERP"},{"FORMULA_1",string.Empty},{"METHOD_1","M"},
                    {"CATEGORY_2","SUB"},{"MAPCLAIM_2","TRANS"},{"CODE_2","TRS_MIL"},{"DESC_2","MILEAGE"},{"FORMULA_2",@"CAR:0-100?0.65,CAR:101-300?0.85,CAR:301-99999?0.99,MOTOR:0-200?0.30,MOTOR:201-400?0.60,MOTOR:401-99999?0.80"},{"METHOD_2","M"},
                    {"CATEGORY_3","SUB"},{"MAPCLAIM_3","TRANS"},{"CODE_3","TRS_PAR"},{"DESC_3","PARKING"},{"FORMULA_3",string.Empty},{"METHOD_3","M"}

                };
                // Each pass appends one INSERT ending in ';', so all three rows go in a single
                // batch with one parameter set. The loop count of 3 must equal the number of
                // suffixed groups in dnParam1.
                for (int i = 0; i <3 ; i++)
                {
                    sQeury = sQeury + "INSERT INTO CODE(CATEGORY,MAPCLAIM,CODE,[DESC],FORMULA,METHOD) " +
                                      "VALUES (" + dbConn.ParamSyntax + "CATEGORY_" + (i + 1) +"," + dbConn.ParamSyntax + "MAPCLAIM_" + (i + 1) + "," + dbConn.ParamSyntax + "CODE_" + (i + 1) + "," +
                                      dbConn.ParamSyntax + "DESC_" + (i + 1) + "," + dbConn.ParamSyntax + "FORMULA_" + (i + 1) + "," + dbConn.ParamSyntax + "METHOD_" + (i + 1) + ");";
                }
                dbConn.ExecuteNonQuery(sQeury, false, dnParam1);
            }
        }


        /// <summary>
        /// Insert groupfield details
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sSubCode"></param>
        /// <param name="sGroupName"></param>
        /// <returns></returns>
        public bool InsertGroupField(ref DbConnect dbConn, string sClaimCode, string sSubCode,string sGroupName)
        {
            // All three values are trimmed, and GROUP_ID is not supplied. GetInsertedRecord reads
            // the ID back by these same three values.
            Dictionary<string, object> dnParam = new Dictionary<string, object>() 
            {{"GROUP_NAME",sGroupName.Trim()},{"CLAIM_CODE",sClaimCode.Trim()},{"SUBCODE",sSubCode.Trim()}};
            var sQuery = "INSERT INTO ECLAIM_GROUPFIELD (GROUP_NAME,CLAIM_CODE,SUBCODE) " +
                            "VALUES(" + dbConn.ParamSyntax + "GROUP_NAME," + dbConn.ParamSyntax + "CLAIM_CODE," + dbConn.ParamSyntax + "SUBCODE)";
            return dbConn.ExecuteNonQuery(sQuery, false, dnParam);
        }

        /// <summary>
        /// Insert groupfield column
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sGroupId"></param>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        public bool InsertGroupColumn(ref DbConnect dbConn, string sGroupId, string sColumnName)
        {
            // REQUIRED is always true for columns added here. The group ID is passed through as
            // the string the caller supplied.
            Dictionary<string, object> dnParam = new Dictionary<string, object>() 
            {{"REQUIRED",true},{"COLUMN_NAME",sColumnName.Trim()},{"GROUPFIELD_FID",sGroupId}};
            var sQuery = "INSERT INTO GROUPFIELD_COLUMN (REQUIRED,COLUMN_NAME,GROUPFIELD_FID) " +
                            "VALUES(" + dbConn.ParamSyntax + "REQUIRED," + dbConn.ParamSyntax + "COLUMN_NAME," + dbConn.ParamSyntax + "GROUPFIELD_FID)";
            return dbConn.ExecuteNonQuery(sQuery, false, dnParam);
        }

        /// <summary>
        /// Get Inserted record
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sSubCode"></param>
        /// <param name="sGroupName"></param>
        /// <returns></returns>
        public string GetInsertedRecord(ref DbConnect dbConn, string sClaimCode,string sSubCode, string sGroupName)
        {
            Dictionary<string, object> dnParam = new Dictionary<string, object>() 
            {{"CLAIM_CODE",sClaimCode.Trim()},{"SUBCODE",sSubCode.Trim()},{"GROUP_NAME",sGroupName.Trim()}};
            // TOP 1 returns a single ID even if several groups share the same claim code, sub-code
            // and name. Because there is no ORDER BY, which row is picked is not fixed. sId starts
            // as an empty string.
            var sQuery = "SELECT TOP 1 GROUP_ID FROM ECLAIM_GROUPFIELD " +
                            "WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE " +
                            "AND SUBCODE =" + dbConn.ParamSyntax + "SUBCODE " +
                            "AND GROUP_NAME = " + dbConn.ParamSyntax + "GROUP_NAME ";
            var sId = string.Empty;
            dbConn.ExecuteScalar(sQuery, false,ref sId, dnParam);
            return sId;
        }

        /// <summary>
        /// Insert new groupfield as well as column
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sSubCode"></param>
        /// <param name="sGroupName"></param>
        /// <param name="sColumnName"></param>
        public bool InsertNewGroupFieldColumn(ref DbConnect dbConn, string sClaimCode, string sSubCode, string sGroupName, string sColumnName)
        {
            
            // Steps must run in this order, since the column row needs the group ID that exists
            // only after the group insert.
            var isSuccess = InsertGroupField(ref dbConn, sClaimCode, sSubCode, sGroupName);
            if (isSuccess)
            {
                var sGroupId = GetInsertedRecord(ref dbConn, sClaimCode.Trim(), sSubCode.Trim(), sGroupName.Trim()).Trim();
                // If the group ID cannot be read back, no column is inserted but the method still
                // returns true. Only a failed group insert or a failed column insert gives false.
                if(!string.IsNullOrEmpty(sGroupId))
                {
                    var isSucExecute = InsertGroupColumn(ref dbConn, sGroupId, sColumnName);
                    if (!isSucExecute) return false;
                }
                
            }
            // A failed group insert or a failed column insert returns false.
            return isSuccess;
        }

        #region "XML"
        /// <summary>
        /// To process Xml (remove unnecessary templates according to checkbox state and rename templateinfo)
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="bWithGst"></param>
        /// <param name="bWithSubClaim"></param>
        public void ProcessXml(string sFilePath,bool bWithGst,bool bWithSubClaim, string sCompany, string sClaimCode)
        {
            XmlDocument doc = GetMenuXmlDoc(sFilePath);
            // Children of the root Templates element are walked from last to first. ChildNodes is
            // a live list, so removing a node only shifts the indices already visited.
            var oList = doc.SelectSingleNode("Templates").ChildNodes;
            if (oList.Count > 0)
            {
                for (var iLoop = oList.Count - 1; iLoop >= 0; iLoop--)
                {
                    var oNode = oList[iLoop];
                    if (oNode != null)
                    {
                        if (!oNode.Name.Trim().ToUpper().Equals("TEMPLATEINFO"))
                        {
                            // Every child other than TemplateInfo must have a UseField element,
                            // and its text is compared upper-cased. GST_AMOUNT templates are
                            // dropped when GST is off, and SUBCODE templates are dropped when
                            // sub-claims are off. Removal goes through doc.ChildNodes[1], so
                            // Templates must be the document's second child, for example after an
                            // XML declaration.
                            var sType = oNode["UseField"].InnerText.Trim().ToUpper();
                            if (!bWithGst && sType.Equals("GST_AMOUNT"))
                                doc.ChildNodes[1].RemoveChild(oNode);
                            else if (!bWithSubClaim && sType.Equals("SUBCODE"))
                                doc.ChildNodes[1].RemoveChild(oNode);
                        }
                        else
                        {
                            // The TemplateInfo name is matched case-insensitively. Its first
                            // child's text becomes company and claim code joined by "_", so
                            // company "HQ" and code "DENT" give "HQ_DENT".
                            var StemplateInfoChildNode = oNode.ChildNodes.Item(0);
                            if (StemplateInfoChildNode != null)
                            {
                                StemplateInfoChildNode.InnerText = sCompany + "_" + sClaimCode;
                            }
                        }
                    }
                }
            }
            // The edited document overwrites the file it was loaded from.
            doc.Save(sFilePath);
        }
        /// <summary>
        /// To get xmldocument according to file path
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        private XmlDocument GetMenuXmlDoc(string sFilePath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched during
            // Load.
            doc.XmlResolver = null;
            doc.Load(sFilePath);
            return doc;
        }
        #endregion

        #region "Bottom sheet viewer"

        /// <summary>
        /// Only the column name is taken from dcCol, not the DataColumn object. The type comes from
        /// dnTypeList when it holds the name; otherwise Add(string) creates a string column.
        /// </summary>
        public void AddColumn(ref DataTable dt, DataColumn dcCol)
        {
            var dnTypeList = new Dictionary<string, Type>();
            if (dnTypeList.ContainsKey(dcCol.ColumnName))
                dt.Columns.Add(dcCol.ColumnName, dnTypeList[dcCol.ColumnName]);
            else
                dt.Columns.Add(dcCol.ColumnName);

        }
        #endregion

        #endregion    

        #region "MiscData classes..."

        /// <summary>
        /// Query data class
        /// </summary>
        public class Query
        {
            /// <summary>
            /// InsertClaim writes these fields to CODE columns. Key goes to INSTALL_KEY and
            /// ProcessMehtod goes to PROCESS_METHOD. Code and Desc must be non-null because
            /// InsertClaim trims them.
            /// </summary>
            public string ClaimType, Code, Desc, Category, Method, FlowGroup, ProcessMehtod, TemplateFile,Key;
            public bool WithGst, WithSubClaim, IncludePending, IsTransportClaim;
        }

        /// <summary>
        /// Parameter data class
        /// </summary>
        public class Parameter
        {
            /// <summary>
            /// Each Parameter starts with its own new Query. InsertClaim reads only this member.
            /// </summary>
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        #endregion
    }
}
