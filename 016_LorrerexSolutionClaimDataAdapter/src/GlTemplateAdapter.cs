/*
 * Builds the WHERE and ORDER BY pieces for reading CLM_GL_TEMPLATE rows from a GlTemplateParam;
 * column selection is not overridden here. GetQuery emits one fragment per set filter, together
 * with a conditions entry whose key is the name after the {0} placeholder.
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

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class GlTemplateAdapter : BaseAdapter
    {
        #region Properties

        private string _tableName = "CLM_GL_TEMPLATE";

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

        public GlTemplateAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }


        #endregion

        #region Methods

        /// <summary>
        /// Id and SortNo apply when not null; Header, Table and Field apply when not null or empty.
        /// Setting SortNo 3 and Header "H" adds SORT_NO and HEADER to conditions and two fragments
        /// to queries, in that order.
        /// </summary>
        public override void GetQuery(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            GlTemplateParam csp = (GlTemplateParam)iparam;
            if (csp.Query.Id != null)
            {
                conditions.Add("ID", csp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);
            }
            if (csp.Query.SortNo != null)
            {
                conditions.Add("SORT_NO", csp.Query.SortNo);
                queries.Add("SORT_NO={" + "0" + "}SORT_NO " + Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(csp.Query.Header))
            {
                conditions.Add("HEADER", csp.Query.Header);
                queries.Add("HEADER={" + "0" + "}HEADER " + Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(csp.Query.Table))
            {
                conditions.Add("TABLE", csp.Query.Table);
                queries.Add("TABLE={" + "0" + "}TABLE " + Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(csp.Query.Field))
            {
                conditions.Add("FIELD", csp.Query.Field);
                queries.Add("FIELD={" + "0" + "}FIELD " + Environment.NewLine);
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            GlTemplateParam csp = (GlTemplateParam)iparam;
            string str = string.Empty;
            switch (csp.OrderBy)
            {
                case GlTemplateParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
                // Orders by SORT_NO and breaks ties by HEADER.
                case GlTemplateParam.OrderBys.SortNo:
                    str = "SORT_NO,HEADER " + Environment.NewLine;
                    break;
                // Any value other than ID or SortNo returns an empty string.
                default:
                    break;
            }
            return str;
        }

        #endregion
    }
}
