/*
 * Builds the SQL pieces for reading CLM_PER_DIEM rate rows from a PerDiemParam. It supplies the
 * column list, the filters by id, event, country code and day, and the sort. Each filter
 * contributes one WHERE fragment and one conditions entry with the same name as the one after the
 * {0} placeholder.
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
    public sealed class PerDiemAdapter : BaseAdapter
    {
        #region Properties

        private string _tableName = "CLM_PER_DIEM";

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

        public PerDiemAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        #endregion

        #region Methods

        public override string GetField(IParam iparam)
        {
            PerDiemParam csp = (PerDiemParam)iparam;

            string field = "*";
            switch (csp.Field)
            {
                // Lists the rate columns, including the date and time bounds; any other Field
                // gives "*".
                case PerDiemParam.Fields.All:
                    field = "ID,COUNTRY_CODE,AMOUNT,START_DATE,END_DATE,DAY,EVENT,START_TIME,END_TIME " + Environment.NewLine;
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
            PerDiemParam csp = (PerDiemParam)iparam;
            if (csp.Query.Id != null)
            {
                conditions.Add("ID", csp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);
            }
            // Event is tested only for null, so any set value filters. The column is bracketed in
            // the fragment while the condition key stays EVENT.
            if (csp.Query.Event != null)
            {
                conditions.Add("EVENT", csp.Query.Event);
                queries.Add("[EVENT]={" + "0" + "}EVENT " + Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(csp.Query.CountryCode))
            {
                conditions.Add("COUNTRY_CODE", csp.Query.CountryCode);
                queries.Add("COUNTRY_CODE={" + "0" + "}COUNTRY_CODE " + Environment.NewLine);
            }
            // Day is a string filter, so an empty Day means no filter on DAY.
            if (!string.IsNullOrEmpty(csp.Query.Day))
            {
                conditions.Add("DAY", csp.Query.Day);
                queries.Add("DAY={" + "0" + "}DAY " + Environment.NewLine);
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            PerDiemParam csp = (PerDiemParam)iparam;
            string str = string.Empty;
            switch (csp.OrderBy)
            {
                case PerDiemParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
                // Sorts by start date, then day, then start time.
                case PerDiemParam.OrderBys.Detail:
                    str = "START_DATE,DAY,START_TIME " + Environment.NewLine;
                    break;
                // Unlisted values give an empty string.
                default:
                    break;
            }
            return str;
        }
        #endregion
    }
}
