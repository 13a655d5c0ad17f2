/*
 * Reads and maintains rows of the ADDSETTING table, with reads fixed to category CLM and category
 * code MED. GetAddSetting builds its WHERE clause only from the filters that are not blank. Each
 * value is bound through a named parameter whose prefix comes from dbConn.ParamSyntax, and the
 * result is returned from the connection's DataSet. Insert, Update and the Delete overloads each
 * run one statement through dbConn.ExecuteNonQuery; on failure they copy the connection's ErrMsg
 * into this adapter and return false. Every method works on the caller's DbConnect, passed by
 * reference, and does not create one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class AddSettingAdapter : BaseAdapter
    {
        #region QUERY
        public class Query
        {
        }
        public enum OrderBy{
            CategoryCode
        };
        #endregion

        #region PARAMETERS
        public class Parameter
        {
            public Query Query = new Query();

            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        #endregion

        #region Get Data
        /// <summary>
        /// Each filter argument must not be null, because Trim is called on it before the blank
        /// check. A blank value drops that condition rather than matching empty values. If the
        /// query fails, null is returned and ErrMsg is not set here.
        /// </summary>
        public DataTable GetAddSetting(ref DbConnect dbConn, string sBenefitScheme, string sCode, string sSettingKey)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            string sColumn = "ID,CATEGORY,CATEGORY_CODE,BENEFIT_SCHEME,CODE,SETTINGKEY,SETTINGVALUE,APPLY_TO_ALL_CLAIM ";
            string sql = @"SELECT " + sColumn + " FROM ADDSETTING WHERE (CATEGORY='CLM') AND (CATEGORY_CODE='MED') ";
            
            if (!string.IsNullOrEmpty(sBenefitScheme.Trim()))
            {
                dict.Add("BENEFIT_SCHEME", sBenefitScheme.Trim());
                sql += @" and (BENEFIT_SCHEME = " + dbConn.ParamSyntax + @"BENEFIT_SCHEME)"; 
            }
            if (!string.IsNullOrEmpty(sCode.Trim()))
            {
                dict.Add("CODE", sCode.Trim());
                sql += @" AND (CODE = " + dbConn.ParamSyntax + @"CODE)";
            }
            if (!string.IsNullOrEmpty(sSettingKey.Trim()))
            {
                // The setting key is the lower bound of a half-open range that ends at the next
                // whole number. "3.5" gives SETTINGKEY >= 3.5 and < 4, and "2" gives >= 2 and < 3.
                // Text that decimal.Parse cannot read throws instead of being skipped.
                decimal decSettingKeyPlus1 = decimal.Parse(sSettingKey.Trim());
                decSettingKeyPlus1 = Math.Floor(decSettingKeyPlus1) + 1;
                dict.Add("SETTINGKEY", sSettingKey.Trim());
                dict.Add("SETTINGKEYPLUS1", decSettingKeyPlus1);
                sql += @" AND (SETTINGKEY >= " + dbConn.ParamSyntax + "SETTINGKEY) AND (SETTINGKEY < " + dbConn.ParamSyntax + @"SETTINGKEYPLUS1) ";
            }

            if (!dbConn.OpenTable(sql, false, "dtAddSetting", dict))
            {
                return null;
            }
            // The table is taken from dbConn.dbDataSet under the name dtAddSetting, so the caller
            // gets the connection's own DataSet table.
            return dbConn.dbDataSet.Tables["dtAddSetting"];
        }
        #endregion

        #region INSERT
        public bool Insert(ref DbConnect dbConn, AddSettingItem itmAddSetting)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("CATEGORY", itmAddSetting.sCategory);
            dict.Add("CATEGORY_CODE", itmAddSetting.sCategoryCode);
            dict.Add("BENEFIT_SCHEME", itmAddSetting.sBenefitScheme);
            dict.Add("CODE", itmAddSetting.sCode);
            dict.Add("SETTINGKEY", itmAddSetting.sSettingKey);
            dict.Add("SETTINGVALUE", itmAddSetting.sSettingValue);
            dict.Add("APPLY_TO_ALL_CLAIM", itmAddSetting.bApplyToAll);

            // ID is not in the column list, so the database supplies it. Every other column is
            // taken from the item as it stands, without trimming.
            string sql = "INSERT INTO ADDSETTING (CATEGORY,CATEGORY_CODE,BENEFIT_SCHEME,CODE,SETTINGKEY,SETTINGVALUE,APPLY_TO_ALL_CLAIM) " +
                         "values (" + dbConn.ParamSyntax + "CATEGORY," + dbConn.ParamSyntax + "CATEGORY_CODE," + 
                         dbConn.ParamSyntax + "BENEFIT_SCHEME," +
                         dbConn.ParamSyntax + "CODE," + dbConn.ParamSyntax + "SETTINGKEY," + dbConn.ParamSyntax + "SETTINGVALUE," +
                         dbConn.ParamSyntax + "APPLY_TO_ALL_CLAIM)";

            if (!dbConn.ExecuteNonQuery(sql, false, dict, true, itmAddSetting, "Insert Claim Template"))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region UPDATE
        /// <summary>
        /// Only SETTINGVALUE changes. The row is found by the item's Id, and the item's other
        /// fields are not used.
        /// </summary>
        public bool Update(ref DbConnect dbConn, AddSettingItem itmAddSetting)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("SETTINGVALUE", itmAddSetting.sSettingValue);
            dict.Add("ID", itmAddSetting.Id);

            string sql = "UPDATE ADDSETTING SET SETTINGVALUE = " + dbConn.ParamSyntax + @"SETTINGVALUE WHERE ID = " + dbConn.ParamSyntax + "ID";

            if (!dbConn.ExecuteNonQuery(sql, false, dict,true,  itmAddSetting, "Update Claim Setting"))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region DELETE
        public bool Delete(ref DbConnect dbConn, int id)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("ID", id);

            string sql = "DELETE FROM ADDSETTING WHERE ID = " + dbConn.ParamSyntax + "ID";

            // The ExecuteNonQuery overload takes an item argument, so a blank AddSettingItem is
            // passed when only the id is known.
            if (!dbConn.ExecuteNonQuery(sql, false, dict, true, new AddSettingItem(), "Delete Claim Setting"))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes rows with this code under every benefit scheme and every setting key. The
        /// overload below limits the delete to one scheme.
        /// </summary>
        public bool DeleteBasedOnCode(ref DbConnect dbConn, string sCode)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("CODE", sCode);

            string sql = "DELETE FROM ADDSETTING WHERE CODE = " + dbConn.ParamSyntax + "CODE";

            if (!dbConn.ExecuteNonQuery(sql, false, dict, true, new AddSettingItem(), "Delete Claim Setting"))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public bool Delete(ref DbConnect dbConn, string sCode, string sBenefitScheme)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("CODE", sCode);
            dict.Add("BENEFIT_SCHEME", sBenefitScheme);

            string sql = @"delete from ADDSETTING where CODE = " + dbConn.ParamSyntax + @"CODE and BENEFIT_SCHEME = " +
                         dbConn.ParamSyntax + "BENEFIT_SCHEME";

            if (!dbConn.ExecuteNonQuery(sql, false, dict, true, new AddSettingItem(), "Delete Claim Setting"))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion
    }
}
