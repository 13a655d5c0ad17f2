/*
 * Builds the SQL pieces for reading CLM_GL_EMP_MAPPING rows, optionally joined to EMPLOYEE to pick
 * up each employee's name. GetQuery turns the members set on a GlEmpMappingParam's Query into
 * WHERE fragments. Each fragment is paired with a conditions entry whose key is the name written
 * after the {0} placeholder. The join overrides supply the extra name column, the termination-date
 * filter and the E.EMP_NAME sort. JoinTableWithChild rewrites TableName itself, so the join text
 * becomes part of every later use of TableName on this instance.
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
    public sealed class GlEmpMappingAdapter : BaseAdapter
    {
        #region Properties

        /// <summary>
        /// Starts as the bare table name; JoinTableWithChild appends join text to it, so after that
        /// call it holds a FROM source rather than a plain name.
        /// </summary>
        private string _tableName = "CLM_GL_EMP_MAPPING";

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

        public GlEmpMappingAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }


        #endregion

        #region Methods

        /// <summary>
        /// Adds a filter only for each Query member that is set: Id when not null, EmpNo and
        /// VendorCode when not null or empty. With only EmpNo "E1" set, conditions gets EMP_NO
        /// -&gt; "E1" and queries gets one EMP_NO fragment.
        /// </summary>
        public override void GetQuery(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            GlEmpMappingParam csp = (GlEmpMappingParam)iparam;
            if (csp.Query.Id != null)
            {
                conditions.Add("ID", csp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(csp.Query.EmpNo))
            {
                conditions.Add("EMP_NO", csp.Query.EmpNo);
                queries.Add("EMP_NO={" + "0" + "}EMP_NO " + Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(csp.Query.VendorCode))
            {
                conditions.Add("VENDOR_CODE", csp.Query.VendorCode);
                queries.Add("VENDOR_CODE={" + "0" + "}VENDOR_CODE " + Environment.NewLine);
            }
        }

        /// <summary>
        /// Any OrderBy other than ID returns an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            GlEmpMappingParam csp = (GlEmpMappingParam)iparam;
            string str = string.Empty;
            switch (csp.OrderBy)
            {
                case GlEmpMappingParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
            }
            return str;
        }


        public override string JoinFieldWithChild(IParam iparam)
        {
            return ",E.EMP_NAME " + Environment.NewLine;
        }

        public override void JoinQueryWithChild(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            GlEmpMappingParam csp = (GlEmpMappingParam)iparam;
            // Keeps employees with no termination date as well as those terminated on or after the
            // given date, so a null E.TERMINATION_DATE never excludes a row.
            if (csp.Query.TerminationDate != null)
            {
                conditions.Add("TERMINATION_DATE", csp.Query.TerminationDate);
                queries.Add("((E.TERMINATION_DATE is null) or (E.TERMINATION_DATE>={" + "0" + "}TERMINATION_DATE)) " + Environment.NewLine);
            }
        }

        public override string JoinOrderByWithChild(IParam iparam)
        {
            return "E.EMP_NAME";
        }

        /// <summary>
        /// Each call appends another left join to TableName, so it is meant to run once per
        /// instance. The join refers to the mapping table by alias T and matches rows on EMP_NO.
        /// </summary>
        public override void JoinTableWithChild(IParam iparam)
        {
            TableName = TableName
                + "left join EMPLOYEE E ON T.EMP_NO = E.EMP_NO "
                + Environment.NewLine;
        }

        #endregion
    }
}
