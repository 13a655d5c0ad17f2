/*
 * Supplies the time-sheet code-setup screen with its grid layouts and drop-down values.
 * ReturnGridViewTemplate turns layout rows of type "codeSetup" into one ordered column list per
 * category. Any column whose EDITABLE value is "ddl" names GetCodeDropdownList as its item source,
 * and that method returns the codes of a category as text/value pairs. TimeSheetToken exposes the
 * session's time-sheet token, or null when none is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Web;

using Lorrerex.Misc;
using Lorrerex.Shared;

using Lorrerex.Solution.Shared.CodeSetup;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;


namespace Lorrerex.Solution.TimeSheet.Web.Base.CodeSetup
{
    public class CodeSetup : Lorrerex.Solution.Shared.CodeSetup.BaseCodeSetup
    {
        public Lorrerex.Solution.TimeSheet.Tokens.TimeSheetToken TimeSheetToken
        {
            get
            {
                if (HttpContext.Current.Session["TimeSheetToken"] != null)
                {
                    Lorrerex.Solution.TimeSheet.Tokens.TimeSheetToken objToken =
                        (Lorrerex.Solution.TimeSheet.Tokens.TimeSheetToken)HttpContext.Current.Session["TimeSheetToken"];
                    return objToken;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Each distinct trimmed CATEGORY becomes one dictionary key, so categories that differ
        /// only in surrounding spaces are merged and Add never meets a duplicate. Columns are
        /// sorted by SORT_NO: for "DEPT" rows with SORT_NO 2 and 1, the SORT_NO 1 column comes
        /// first.
        /// </summary>
        public override Dictionary<string, List<ColumnItem>> ReturnGridViewTemplate(CredentialToken credential, string value = "")
        {
            Dictionary<string, List<ColumnItem>> dicColumns = new Dictionary<string, List<ColumnItem>>();

            LayoutParam oParam = new LayoutParam();
            oParam.Query.Type = "codeSetup";            
            DataTable dtTemplate = new LayoutHandler(credential).Get(oParam);

            foreach (string categoryID in dtTemplate.AsEnumerable().Select(x => x.Field<string>("CATEGORY").ToTrim()).Distinct())
            {
                List<ColumnItem> lstColumns = new List<ColumnItem>();
                foreach (var categoryItem in dtTemplate.AsEnumerable().Where(y => (y.Field<string>("CATEGORY")).ToTrim() == categoryID.ToTrim()).OrderBy(z => z.Field<int>("SORT_NO")).ToList())
                {
                    string headerText = categoryItem["DISPLAY_NAME"].ToTrim();
                    string fieldName = categoryItem["FIELD_NAME"].ToTrim();
                    // The EDITABLE value is used directly as the column's control type.
                    string ctrlType = categoryItem["EDITABLE"].ToTrim();
                    bool needValid = categoryItem["MANDATORY"].ToTrim().ToBoolean();
                    int? width = categoryItem["WIDTH"].ToTrim().ToIntNull();                    
                    // Only "ddl" columns get a drop-down source method name; every other column
                    // gets an empty name.
                    String dropdownName = ctrlType == "ddl" ? "GetCodeDropdownList" : "";
                    lstColumns.Add(new ColumnItem { HeaderText = headerText, FieldName = fieldName, ControlType = ctrlType, NeedValidation = needValid, Width = width,                        
                        DropDownItemMethodName = dropdownName,
                    });
                }
                dicColumns.Add(categoryID, lstColumns);
            }

            return dicColumns;


        }

        /// <summary>
        /// Looks up codes using the trimmed identifier as the category. Each item shows DESC and
        /// carries CODE as its value, and a category with no codes gives an empty list.
        /// </summary>
        public List<LstItem> GetCodeDropdownList(CredentialToken credential, string identifier)
        {
            DataTable dtCodes = new CodeHandler(credential).Get(new CodeParam { Query = { Category = identifier.ToTrim() } });
            List<LstItem> lstCodes = new List<LstItem>();
            
            if (dtCodes.Rows.Count > 0)
            {
                foreach (DataRow drCode in dtCodes.Rows)
                {
                    lstCodes.Add(new LstItem { Text = drCode["DESC"].ToTrim(), Value = drCode["CODE"].ToTrim() });                    
                }
            }


            return lstCodes;


        }

    }
}
