/*
 * Adapts the shared code setup for the casual labour module. It supplies the company list for a
 * drop-down, and for setup values that start with "CST" it adds a Company column to the default
 * grid template that takes its items from that list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.CodeSetup;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using System.Web.UI.WebControls;
using Lorrerex.Shared.Handlers;

namespace Lorrerex.Solution.CasualLabour.Web.Base.CodeSetup
{
    public class CodeSetup : BaseCodeSetup
    {

        /// <summary>
        /// The list always starts with a blank item, followed by one item per "COM" code with value
        /// CODE and text DESC, both trimmed. A null or empty table yields only the blank item.
        /// </summary>
        public List<LstItem> GetCompanyCode(CredentialToken credential)
        {
            List<LstItem> oList = new List<LstItem>();
            CodeHandler oCodeHandler = new CodeHandler(credential);
            CodeParam param = new CodeParam();
            param.Query.Category = "COM";
            DataTable dt = oCodeHandler.Get(param);
            LstItem item = new LstItem();
            item.Value = "";
            item.Text = "";
            oList.Add(item);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string value = row["CODE"].ToString().Trim();
                    string text = row["DESC"].ToString().Trim();
                    LstItem oItem = new LstItem();
                    oItem.Value = value;
                    oItem.Text = text;
                    oList.Add(oItem);
                }
            }
            return oList;
        }

        public override Dictionary<string, List<ColumnItem>> ReturnGridViewTemplate(CredentialToken credential, string value = "")
        {
            Dictionary<String, List<ColumnItem>> dictItem = base.ReturnGridViewTemplate(credential, value);

            // StartsWith here is case-sensitive, so "CST01" gets the column and "cst01" does not.
            // A null value would throw; the empty default avoids this when the argument is
            // omitted.
            if (value.StartsWith("CST"))
            {
                var oLstColumnItem = new List<ColumnItem>
                {
                    new ColumnItem
                    {
                        // DropDownItemMethodName matches the name of GetCompanyCode above, and
                        // MAPCODE is the field the chosen company fills.
                        HeaderText = "Company",
                        FieldName = "MAPCODE",
                        ControlType = "DropDownList",
                        NeedValidation = true,
                        DropDownItemMethodName = "GetCompanyCode"
                    }
                };

                // Expects the base template to contain a "DEFAULT" key; otherwise the indexer
                // throws KeyNotFoundException.
                dictItem["DEFAULT"].AddRange(oLstColumnItem);
            }

            return dictItem;
        }
    }
}
