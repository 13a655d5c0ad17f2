/*
 * Reads and writes currency data in three tables: code headers with descriptions (CLMCURHD), dated
 * exchange-rate periods per code (CLMCURDT), and company-to-currency links kept as CATEGORY 'BCC'
 * rows of the shared CODE table. Every method takes the caller's DbConnect and builds SQL whose
 * values go through a parameter dictionary, named with dbConn.ParamSyntax. Reads load a named
 * table into dbConn.dbDataSet and turn its rows into item collections. Scalar checks (IsCodeExist,
 * IsOverlapped, CheckCompanyCurrencyCode) report duplicates and date clashes. Most deletes and
 * updates copy dbConn.ErrMsg into ErrMsg when they fail, while the Insert methods only return the
 * connection's result.
 */
using System;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.Adapter;
using System.Collections.Generic;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Summary description for CurrencyAdapter.
    /// </summary>
    public partial class CurrencyAdapter: BaseAdapter
    {
        public enum OrderBy : int { CurrencyCode, Id };
        public class Query
        {
            public int Id;
            public DateTime dtStartDate;
            public DateTime dtEndDate;
            public double ExgRate;
            public int CurrencyCode;
        }
        public class Parameter
        {
            public Field Field;
            /// <summary>
            /// Created with the object so a caller can set query fields without creating a Query
            /// first.
            /// </summary>
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        //Get Currency rates by Currency Code
        public IEnumerable<CurrencyItem> GetCurrencyItem(ref DbConnect dbConn, string sCurrencyCode)
        {
            // Only the filtered branch adds to this dictionary, so in the empty-code case
            // OpenTable gets an empty parameter set.
            Dictionary<string, object> lstParam = new Dictionary<string, object>();
            string sSQL = @"SELECT ID,COUNTRY_CODE,START_DATE,END_DATE,EXG_RATE
                            FROM CLMCURDT ";

               // With a code, only that code's rate periods are returned, sorted by start date and
               // then end date.
               if (!string.IsNullOrEmpty(sCurrencyCode))
               {
                   sSQL += " WHERE COUNTRY_CODE = " + dbConn.ParamSyntax + "COUNTRY_CODE";
                   lstParam.Add("COUNTRY_CODE", sCurrencyCode);
               }
               else
               {
                   // An empty or null code filters on ID 0 instead of returning every row.
                   // GetAllCurrencyItem is the unfiltered form.
                   sSQL += " WHERE ID = 0 ";
               }
               sSQL += " ORDER BY START_DATE,END_DATE";
            // The rows land in dbDataSet under "dtCurrencyData", the same table name
            // GetAllCurrencyItem uses, and are read back by that name below.
            if (!dbConn.OpenTable(sSQL, false, "dtCurrencyData", lstParam))
            {
                return null;
            }
            else
            {
                DataTable lData = dbConn.dbDataSet.Tables["dtCurrencyData"];
                // A failed query, a missing table and a table with zero rows all end in null, so
                // callers must null-check and can't tell those cases apart.
                if (lData != null)
                    if (lData.Rows.Count > 0)
                    {
                        return lData.ToCollection<CurrencyItem>();
                    }
            }
            return null;
        }

        //Get all Currency rates
        public IEnumerable<CurrencyItem> GetAllCurrencyItem(ref DbConnect dbConn)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object>();
            string sSQL = @"SELECT ID,COUNTRY_CODE,START_DATE,END_DATE,EXG_RATE
                            FROM CLMCURDT ";
           
            // Unlike GetCurrencyItem there is no WHERE clause, so this returns every period of
            // every currency in date order.
            sSQL += " ORDER BY START_DATE,END_DATE";
            if (!dbConn.OpenTable(sSQL, false, "dtCurrencyData", lstParam))
            {
                return null;
            }
            else
            {
                DataTable lData = dbConn.dbDataSet.Tables["dtCurrencyData"];
                if (lData != null)
                    if (lData.Rows.Count > 0)
                    {
                        return lData.ToCollection<CurrencyItem>();
                    }
            }
            return null;
        }

        //Get Currency Code For Dropdownlist
        public IEnumerable<CurrencyCodeItem> GetCurrencyCodeItem(ref DbConnect dbConn, string sCurrencyCode)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object>();
            string sSQL = @"SELECT COUNTRY_CODE,COUNTRY_DESC
                            FROM CLMCURHD ";

            // Returns one header, with its code and description, for the given code.
            if (!string.IsNullOrEmpty(sCurrencyCode))
            {
                sSQL += " WHERE COUNTRY_CODE = " + dbConn.ParamSyntax + "COUNTRY_CODE";
                lstParam.Add("COUNTRY_CODE", sCurrencyCode);
            }
            else
            {
                // An empty code filters on a fixed literal instead of returning all headers.
                // GetAllCurrencyCode returns the full list.
                sSQL += " WHERE COUNTRY_CODE = '0-1' ";
            }
            
            if (!dbConn.OpenTable(sSQL, false, "dtCurrencyCodeData", lstParam))
            {
                return null;
            }
            else
            {
                DataTable lData = dbConn.dbDataSet.Tables["dtCurrencyCodeData"];
                if (lData != null)
                    if (lData.Rows.Count > 0)
                    {
                        return lData.ToCollection<CurrencyCodeItem>();
                    }
            }
            return null;
        }

        //Get All Currency Code 
        public IEnumerable<CurrencyCodeItem> GetAllCurrencyCode(ref DbConnect dbConn)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object>();
            // No filter and no ORDER BY, so the order of the headers is whatever the database
            // returns.
            string sSQL = @"SELECT COUNTRY_CODE,COUNTRY_DESC FROM CLMCURHD ";

            if (!dbConn.OpenTable(sSQL, false, "dtCurrencyCodeData", lstParam))
            {
                return null;
            }
            else
            {
                DataTable lData = dbConn.dbDataSet.Tables["dtCurrencyCodeData"];
                if (lData != null)
                    if (lData.Rows.Count > 0)
                    {
                        return lData.ToCollection<CurrencyCodeItem>();
                    }
            }
            return null;
        }

        //Get Currency Code for Company
        public IEnumerable<CompanyCurrencyItem> GetCompanyCurrencyItem(ref DbConnect dbConn)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object>();
            string sSQL = @"SELECT ID,CODE,COMPANY_CODE
                            FROM CODE ";
            // Company currency links share the CODE table with other categories. The 'BCC' filter
            // keeps only them, sorted by company and then by code.
            sSQL += " WHERE CATEGORY = 'BCC'";
            sSQL += " ORDER BY COMPANY_CODE,CODE";
            if (!dbConn.OpenTable(sSQL, false, "dtCompanyCurrencyData", lstParam))
            {
                return null;
            }
            else
            {
                DataTable lData = dbConn.dbDataSet.Tables["dtCompanyCurrencyData"];
                if (lData != null)
                    if (lData.Rows.Count > 0)
                    {
                        return lData.ToCollection<CompanyCurrencyItem>();
                    }
            }
            return null;
        }

        //Get Currency Code of a Company
        public string GetCompanyCurrencyCode(ref DbConnect dbConn, string sCompany)
        {
            // The company code is passed as it comes, without trimming, unlike the stored CODE
            // value, which is trimmed on return.
            Dictionary<string, object> lstParam = new Dictionary<string, object> { { "COMPANY_CODE", sCompany } };
            
            string sSQL = @"SELECT CODE FROM CODE 
                            WHERE COMPANY_CODE = " + dbConn.ParamSyntax + "COMPANY_CODE" +
				            @" AND CATEGORY = 'BCC'";
            string result = string.Empty;

            // On failure this returns whatever result holds, which starts as an empty string. On
            // success a null or empty value also becomes an empty string.
            if (!dbConn.ExecuteScalar(sSQL, false, ref result, lstParam))
            {
                return result;
            }
            else
                return !string.IsNullOrEmpty(result) ? result.Trim() : string.Empty;
        }

        public bool Delete(ref DbConnect dbConn, int iId)
        {
            // Removes one rate period by its row ID, not a whole currency.
            Dictionary<string, object> lstParam = new Dictionary<string, object> { { "ID", iId } };
            string sSQL = "DELETE FROM CLMCURDT WHERE ID = " + dbConn.ParamSyntax + "ID";

            CurrencyItem currencyItem = new CurrencyItem();

            // A newly constructed, empty item and a description are passed with the statement.
            // Only the statement's parameters carry the ID.
            object[] oParams = new object[] { true, currencyItem, "Delete Currency Item" };
            if (!dbConn.ExecuteNonQuery(sSQL, false, lstParam, oParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        //Delete Currency Code
        public bool DeleteCode(ref DbConnect dbConn, string sCurrencyCode)
        {
            // Deletes the header first and attempts the detail rows only if that succeeds. If the
            // detail delete then fails, this returns false with the header rows already deleted by
            // the first call.
            if (DeleteCurrencyHeader(ref dbConn,sCurrencyCode))
            {
                if (DeleteCurrencyDetail(ref dbConn, sCurrencyCode))
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        //Delete Currency Header
        public bool DeleteCurrencyHeader(ref DbConnect dbConn, string  sCurrencyCode)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object> { { "COUNTRY_CODE", sCurrencyCode } };
            // Removes the header row or rows for the code. A failure leaves its message in ErrMsg
            // for DeleteCode's caller.
            string sSQL = "DELETE FROM CLMCURHD WHERE COUNTRY_CODE = " + dbConn.ParamSyntax + "COUNTRY_CODE";

            CurrencyCodeItem currencyItem = new CurrencyCodeItem();

            object[] oParams = new object[] { true, currencyItem, "Delete Currency Header" };
            if (!dbConn.ExecuteNonQuery(sSQL, false, lstParam, oParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        //Delete Currency Detail
        public bool DeleteCurrencyDetail(ref DbConnect dbConn, string sCurrencyCode)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object> { { "COUNTRY_CODE", sCurrencyCode } };
            // Removes every rate period of the code in a single statement.
            string sSQL = "DELETE FROM CLMCURDT WHERE COUNTRY_CODE = " + dbConn.ParamSyntax + "COUNTRY_CODE";

            CurrencyItem currencyItem = new CurrencyItem();

            object[] oParams = new object[] { true, currencyItem, "Delete Currency Detail" };
            if (!dbConn.ExecuteNonQuery(sSQL, false, lstParam, oParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        public bool DeleteCompanyCurrency(ref DbConnect dbConn, int iId)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object> { { "ID", iId } };
            // Deletes from the shared CODE table by ID alone, with no CATEGORY filter.
            string sSQL = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID";

            CurrencyItem currencyItem = new CurrencyItem();

            object[] oParams = new object[] { true, currencyItem, "Delete Currency Item" };
            if (!dbConn.ExecuteNonQuery(sSQL, false, lstParam, oParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Creates a rate-period row with only COUNTRY_CODE supplied. Dates and rate are not set by
        /// this statement.
        /// </summary>
        public bool Insert (ref DbConnect dbConn, string sCurrencyCode)
        {
             Dictionary<string, object> lstParam = new Dictionary<string, object>
                                                   {
                                                    {"COUNTRY_CODE",sCurrencyCode}
                                                   };

            string sSQL = @"INSERT INTO CLMCURDT(COUNTRY_CODE) VALUES(" +dbConn.ParamSyntax + "COUNTRY_CODE)";
            // Returns the connection's result directly and does not copy its error message into
            // ErrMsg.
            return dbConn.ExecuteNonQuery(sSQL, false, lstParam);
        }

        public bool InsertCode(ref DbConnect dbConn, string sCurrencyCode, string sDesc)
        {
            // Code and description are trimmed before storing. A null for either throws
            // NullReferenceException before any SQL runs.
            Dictionary<string, object> lstParam = new Dictionary<string, object>
                                                   {
                                                      {"COUNTRY_CODE",sCurrencyCode.Trim()},
                                                      {"COUNTRY_DESC",sDesc.Trim()}
                                                   };

            string sSQL = @"INSERT INTO CLMCURHD(COUNTRY_CODE,COUNTRY_DESC) 
                            VALUES(" + dbConn.ParamSyntax + "COUNTRY_CODE," + dbConn.ParamSyntax + "COUNTRY_DESC)";
            return dbConn.ExecuteNonQuery(sSQL, false, lstParam);
        }

        public bool InsertCompanyCurrency(ref DbConnect dbConn)
        {
             // Inserts a 'BCC' row with empty CODE and COMPANY_CODE. UpdateCompanyCurrency can
             // later set both by the row's ID.
             Dictionary<string, object> lstParam = new Dictionary<string, object>
                                                   {
                                                    {"CATEGORY","BCC"},
                                                    {"CODE",""},
                                                    {"COMPANY_CODE",""}
                                                   };

            string sSQL = @"INSERT INTO CODE (CODE, COMPANY_CODE, CATEGORY) VALUES (" + dbConn.ParamSyntax + "CODE, " + dbConn.ParamSyntax + "COMPANY_CODE, " + dbConn.ParamSyntax + "CATEGORY)";
            return dbConn.ExecuteNonQuery(sSQL, false, lstParam);
        }

        public bool Update(ref DbConnect dbConn, CurrencyItem currencyItem)
        {

            // All four columns are overwritten from the item, so unchanged fields must still hold
            // their current values.
            Dictionary<string, object> lstParam = new Dictionary<string, object>
                                                   {
                                                       { "COUNTRY_CODE", currencyItem.sCurrencyCode },
                                                       { "START_DATE", currencyItem.dtStartDate},
                                                       { "END_DATE", currencyItem.dtEndDate },
                                                       { "EXG_RATE", currencyItem.dExgRate },
                                                       { "ID", currencyItem.Id }
                                                   };

            string sSQL = @"update CLMCURDT set COUNTRY_CODE = "+dbConn.ParamSyntax+
                          "COUNTRY_CODE,START_DATE= "+dbConn.ParamSyntax+
                          "START_DATE ,END_DATE = "+dbConn.ParamSyntax+
                          "END_DATE,EXG_RATE = "+dbConn.ParamSyntax+
                          @"EXG_RATE where ID = " + dbConn.ParamSyntax + "ID";

            object[] oParams = new object[] { true, currencyItem, "Update Currency Item" };
            if (!dbConn.ExecuteNonQuery(sSQL, false, lstParam, oParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Renames a currency code in both tables at once: the header gets the new code and
        /// description, and every rate period of the old code moves to the new code.
        /// </summary>
        public bool UpdateCode(ref DbConnect dbConn, CurrencyCodeItem currencyCodeItem,string sOldCode)
        {

            // Only the old code is trimmed here. The new code and description go in as the item
            // holds them.
            Dictionary<string, object> lstParam = new Dictionary<string, object>
                                                   {
                                                       { "COUNTRY_CODE", currencyCodeItem.sCurrencyCode },
                                                       { "COUNTRY_DESC", currencyCodeItem.sCurrencyDesc },
                                                       { "OLD_CODE",sOldCode.Trim() }
                                                   };

            // Both statements match on the same old code, so their order doesn't change which rows
            // are touched. They are sent as one command in a single ExecuteNonQuery call.
            string sSQL = @"UPDATE CLMCURHD SET 
                           COUNTRY_CODE = " + dbConn.ParamSyntax + @"COUNTRY_CODE
                           ,COUNTRY_DESC= " + dbConn.ParamSyntax + @"COUNTRY_DESC 
                          WHERE COUNTRY_CODE = " + dbConn.ParamSyntax + @"OLD_CODE;
                            
                          UPDATE CLMCURDT SET
                          COUNTRY_CODE = " + dbConn.ParamSyntax + @"COUNTRY_CODE 
                          WHERE COUNTRY_CODE = " + dbConn.ParamSyntax + @"OLD_CODE; ";

            return dbConn.ExecuteNonQuery(sSQL, false, lstParam);
        }

        public bool UpdateCompanyCurrency(ref DbConnect dbConn, CompanyCurrencyItem currencyItem)
        {

            Dictionary<string, object> lstParam = new Dictionary<string, object>
                                                   {
                                                    {"CATEGORY","BCC"},
                                                    {"CODE",currencyItem.CountryCode},
                                                    {"COMPANY_CODE",currencyItem.CompanyCode},
                                                    {"ID",currencyItem.Id}
                                                   };

            // The CATEGORY parameter limits the change to 'BCC' rows even if the ID belongs to a
            // row of another category.
            string sSQL = @"update CODE set CODE = " + dbConn.ParamSyntax + "CODE,COMPANY_CODE = " + dbConn.ParamSyntax + @"COMPANY_CODE where ID = " + dbConn.ParamSyntax + "ID AND CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";
            object[] oParams = new object[] { true, currencyItem, "Update Currency Item" };
            if (!dbConn.ExecuteNonQuery(sSQL, false, lstParam, oParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Matching ignores case: the code is trimmed and upper-cased here, and the stored value is
        /// upper-cased in SQL.
        /// </summary>
        public bool IsCodeExist(ref DbConnect dbConn, string sCode)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object> { { "COUNTRY_CODE", sCode.Trim().ToUpper() } };

            string sSQL = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                            FROM CLMCURHD 
                            WHERE UPPER(COUNTRY_CODE) =" + dbConn.ParamSyntax + "COUNTRY_CODE";
            double result = 0;
            // The success flag is not checked, so the answer rests on result, which starts at 0
            // and gives false unless the query returns 1.
            dbConn.ExecuteScalar(sSQL, false, ref result, lstParam);
            return (result > 0);
        }
        /// <summary>
        /// Rename check: it is true only if another header already uses the new code. A row whose
        /// code equals the old code is excluded, so keeping the same code, in any letter case, is
        /// not a clash.
        /// </summary>
        public bool IsCodeExist(ref DbConnect dbConn, string sNewCode, string sOldCode)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object> 
            { 
                { "NEW_CODE", sNewCode.Trim().ToUpper() },
                { "OLD_CODE", sOldCode.Trim().ToUpper() }
            };

            string sSQL = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                            FROM CLMCURHD 
                            WHERE UPPER(COUNTRY_CODE) =" + dbConn.ParamSyntax + @"NEW_CODE
                            AND UPPER(COUNTRY_CODE)<>" + dbConn.ParamSyntax + "OLD_CODE";
            double result = 0;
            dbConn.ExecuteScalar(sSQL, false, ref result, lstParam);
            return (result > 0);
        }

        //Check whether Currency Date is overlapped
        public bool IsOverlapped(ref DbConnect dbConn, DateTime dtStartDate, DateTime dtEndDate, string sCurrencyCode,int id)
        {
            // Dates are sent as yyyy-MM-dd strings, so the database compares them against
            // START_DATE and END_DATE without the time of day.
            Dictionary<string, object> lstParam = new Dictionary<string, object> 
            { 
                { "END_DATE", dtEndDate.ToString("yyyy-MM-dd") },
                { "START_DATE", dtStartDate.ToString("yyyy-MM-dd") },
                { "COUNTRY_CODE", sCurrencyCode.Trim().ToUpper() }
            };
            // A positive id means an existing period is being edited. The ID parameter and the
            // matching clause below are added only then, so the row is not compared with itself.
            if (id > 0)
                lstParam.Add("ID", id);

            // Two ranges clash unless one ends before the other starts. Both ends are inclusive:
            // an existing period ending on the same day a new one starts makes both inner tests
            // false, so NOT(false) is true and the result is 1.
            string sSQL = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END
                            FROM CLMCURDT
                            WHERE (NOT((END_DATE <" + dbConn.ParamSyntax + @"START_DATE) 
                            OR (START_DATE > " + dbConn.ParamSyntax + @"END_DATE)))
                            AND UPPER(COUNTRY_CODE)=" + dbConn.ParamSyntax + "COUNTRY_CODE";
            if (id > 0)
                sSQL += " AND ID <> " + dbConn.ParamSyntax + "ID";

            double result = 0;
            // A failed query returns false, which is the same answer as no overlap.
            if (!dbConn.ExecuteScalar(sSQL, false, ref result, lstParam))
            {
                return false;
            }
            else
                return (result > 0);
        }

        public string GetCurrencyRate(ref DbConnect dbConn, string sCurrencyCode, DateTime dtCurrencyDate)
        {
            // A null or empty code, or DateTime.MinValue as the date, skips the query and returns
            // an empty string.
            if (!string.IsNullOrEmpty(sCurrencyCode) && dtCurrencyDate != DateTime.MinValue)
            {
                Dictionary<string, object> lstParam = new Dictionary<string, object> {
                                                                                         { "COUNTRY_CODE", sCurrencyCode },
                                                                                         { "CDATE", dtCurrencyDate.ToString("yyyy-MM-dd") }
                                                                                      };
                // Finds the rate of the period whose inclusive start and end enclose the given
                // date. The rate comes back as a trimmed string, not a number.
                string sSQL = @"SELECT EXG_RATE FROM CLMCURDT 
                            WHERE COUNTRY_CODE = " + dbConn.ParamSyntax + "COUNTRY_CODE" +
                            " AND " + dbConn.ParamSyntax + "CDATE BETWEEN START_DATE AND END_DATE";
                string result = string.Empty;

                if (!dbConn.ExecuteScalar(sSQL, false, ref result, lstParam))
                {
                    return string.Empty;
                }
                else
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                       return result.Trim();
                    }
                }
            }
               
            return string.Empty;
        }

        /// <summary>
        /// Duplicate check for company currency links: true if a different 'BCC' row, with another
        /// ID, already has the same company and code.
        /// </summary>
        public bool CheckCompanyCurrencyCode(ref DbConnect dbConn, CompanyCurrencyItem itm)
        {
            Dictionary<string, object> lstParam = new Dictionary<string, object>();
            lstParam.Add("ID", itm.Id);
            lstParam.Add("CODE", itm.CountryCode);
            lstParam.Add("COMPANY_CODE", itm.CompanyCode);
            string sSQL = @"SELECT ID,[CODE],COMPANY_CODE
                            FROM CODE ";
            sSQL += " WHERE CATEGORY = 'BCC'";
            sSQL +=" AND COMPANY_CODE = " + dbConn.ParamSyntax + "COMPANY_CODE AND CODE = "+dbConn.ParamSyntax +"CODE AND ID <> "+dbConn.ParamSyntax+"ID";
            sSQL += " ORDER BY CODE";
            // A failed query returns false, which is the same answer as no duplicate.
            if (!dbConn.OpenTable(sSQL, false, "dtGetCompanyCurrencyCode", lstParam))
                return false;
            else
            {
                DataTable lData = dbConn.dbDataSet.Tables["dtGetCompanyCurrencyCode"];
                if (lData != null)
                    if (lData.Rows.Count > 0)
                    {
                        return true;
                    }
            }
            return false;
        }
    }
}
