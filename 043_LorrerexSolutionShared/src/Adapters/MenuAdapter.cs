/*
 * Builds the column list and filter clauses for the CFG_MENU table from a MenuParam. It casts its
 * IParam argument and appends to the caller's queries and conditions collections.
 */
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class MenuAdapter : BaseAdapter
    {
        public MenuAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "CFG_MENU"; }
        }

        public override string GetField(IParam iparam)
        {
            MenuParam iParam = (MenuParam)iparam;
            string fields = "*";
            switch (iParam.Field)
            {
                // Distinct yields each MODULE and PROFILE pair once, and any other Field keeps
                // "*".
                case MenuParam.Fields.Distinct:
                    fields = " distinct MODULE,PROFILE ";
                    break;
            }
            return fields;
        }

        /// <summary>
        /// Each filter that is set adds one clause with a {0}-prefixed key and its value. Unset or
        /// empty filters add nothing, so an empty query leaves both collections unchanged.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MenuParam iParam = (MenuParam)iparam;

            if (iParam.Query.Id.HasValue)
            {
                conditions.Add("ID", iParam.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(iParam.Query.Module))
            {
                conditions.Add("MODULE", iParam.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.Profile))
            {
                conditions.Add("PROFILE", iParam.Query.Profile);
                queries.Add("[PROFILE]={0}PROFILE \n");
            }
            if (!string.IsNullOrEmpty(iParam.Query.Tag))
            {
                conditions.Add("TAG", iParam.Query.Tag);
                queries.Add("TAG={0}TAG \n");
            }
            // inProfile is a comma-separated list whose items may be quoted in SQL style. For
            // "'HR', 'O''NEIL'" the items become INPROFILE_0 = HR and INPROFILE_1 = O'NEIL:
            // whitespace and outer quotes are trimmed and doubled quotes collapse to one. With a
            // ParamSyntax of p, the clause becomes PROFILE in (pINPROFILE_0,pINPROFILE_1).
            if (!string.IsNullOrEmpty(iParam.Query.inProfile))
            {
                string pProfiles = "";
                string[] profiles = iParam.Query.inProfile.Split(',');
                for (int index = 0; index < profiles.Length; index++)
                {
                    string key = "INPROFILE_" + index.ToString(CultureInfo.InvariantCulture);
                    if (pProfiles != "") pProfiles = pProfiles + ",";
                    pProfiles = pProfiles + DbConnToken.ParamSyntax + key;
                    conditions.Add(key, profiles[index].Trim().Trim('\'').Replace("''", "'"));
                }
                queries.Add("PROFILE in (" + pProfiles + ") \n");
            }

        }
        public int LoadReport()
        {
            return 0;

        }

    }

}
