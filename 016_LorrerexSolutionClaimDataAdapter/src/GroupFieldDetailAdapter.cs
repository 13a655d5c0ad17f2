/*
 * Builds the SQL pieces for reading CLM_GROUPFIELD_DTL rows from a GroupFieldDetailParam. Besides
 * an ID filter, GetQuery can turn a list of field names into an IN clause with one numbered
 * parameter per element. Single-value filters use the {0} placeholder. The IN list instead writes
 * DbConnToken.ParamSyntax directly in front of each FIELD_i name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Entities;
using System.Globalization;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class GroupFieldDetailAdapter : BaseAdapter
    {
        #region Properties

        private string _tableName = "CLM_GROUPFIELD_DTL";

        /// <summary>
        /// Gets or sets the name of the Table in database.
        /// </summary>
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        #endregion

        #region Constructors

        public GroupFieldDetailAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        #endregion

        #region Methods

        public override string GetField(IParam iparam)
        {
            GroupFieldDetailParam csp = (GroupFieldDetailParam)iparam;

            string field = "*";
            switch (csp.Field)
            {
                // Returns the link id, field name and required flag; other Field values give "*".
                case GroupFieldDetailParam.Fields.Detail:
                    field = "LINK_ID,FIELD,IS_REQUIRED " + Environment.NewLine;
                    break;
                default:
                    break;
            }

            return field;
        }

        public override void GetQuery(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            GroupFieldDetailParam csp = (GroupFieldDetailParam)iparam;
            if (csp.Query.Id != null)
            {
                conditions.Add("ID", csp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);
            }
            // A null or empty InField adds nothing, so no empty "in ()" is ever written. For
            // InField ["A", " B "], the fragment lists ParamSyntax+FIELD_0 and
            // ParamSyntax+FIELD_1. Conditions gets FIELD_0 -> "A" and FIELD_1 -> "B", each value
            // trimmed. Every element must be non-null, since Trim is called on it.
            if (csp.Query.InField != null && csp.Query.InField.Any())
            {
                string sqlParam = "";
                for (int i = 0; i < csp.Query.InField.Count; i++)
                {
                    if (sqlParam == "")
                        sqlParam = DbConnToken.ParamSyntax + "FIELD_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        sqlParam = sqlParam + "," + DbConnToken.ParamSyntax + "FIELD_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("FIELD_" + i.ToString(CultureInfo.InvariantCulture), csp.Query.InField[i].Trim());
                }

                queries.Add("FIELD in (" + sqlParam + ")  " + Environment.NewLine);
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            GroupFieldDetailParam csp = (GroupFieldDetailParam)iparam;
            string str = string.Empty;
            switch (csp.OrderBy)
            {
                case GroupFieldDetailParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
                // Sorts by LINK_ID, then FIELD; unlisted values give an empty string.
                case GroupFieldDetailParam.OrderBys.LinkId:
                    str = "LINK_ID,FIELD " + Environment.NewLine;
                    break;
                default:
                    break;
            }
            return str;
        }
        #endregion
    }
}
