/*
 * Builds the SQL pieces for reading CL_REQUISITION rows: the column list, the filter fragments
 * with their values, the sort order, and the extra columns, sort and join used when rows are
 * combined with employee data (alias E) or a child table (alias C). Each method casts its IParam
 * to RequisitionParam and returns or fills text based on that param's Field, Query, OrderBy or
 * Child. The only shared state is TableName, which JoinTableWithChild extends in place.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.CasualLabour.Params;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
	public sealed class RequisitionAdapter : BaseAdapter
	{
		#region Properties

		/// <summary>
		/// Starts as the bare table name; JoinTableWithChild appends a join clause to it, so the
		/// value on the instance changes after that call.
		/// </summary>
		public override string TableName { get; set; } = "CL_REQUISITION";

		#endregion

		#region Constructors

		public RequisitionAdapter(DbPointer dbPointer) : base(dbPointer) { }

		#endregion

		public override string GetField(IParam iparam)
		{
			// A param of any other type makes this cast throw InvalidCastException; the same holds
			// for every cast below.
			RequisitionParam  param = (RequisitionParam) iparam;

			// '*' is kept for any Field value the switch does not list.
			string fields = "*";
            switch (param.Field)
            {
                // All: the requisition's own columns; its worker's name and details come from the employee join.
                case RequisitionParam.Fields.Basic:
                case RequisitionParam.Fields.All:
					fields = "ID,LINK_ID,EVENT_ID,COMPANY_CODE,COST_CENTRE_CODE,EMP_NO,CARD_NO,EMP_TYPE,SKILL_TYPE,DATE,START_TIME,END_TIME,HOUR,RATE,COST,CREATED_DATETIME \n";
                    break;
                // EmpAll_: one row per worker, with all the employee columns the join adds.
                case RequisitionParam.Fields.DistinctEmp:
                case RequisitionParam.Fields.EmpAll_:
                    // Both cases select only distinct worker numbers, so each worker appears once
                    // however many requisitions they have.
                    fields = "distinct EMP_NO \n";
                    break;
            }

            return fields;
		}

		/// <summary>
		/// Adds one WHERE fragment to queries for each filter that is set, and stores its value in
		/// conditions under the key the fragment names after {0}. Unset filters add nothing. Keys
		/// are added with Dictionary.Add, so a key already present in conditions throws
		/// ArgumentException.
		/// </summary>
		public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, Object> conditions)
		{
			RequisitionParam param = (RequisitionParam) iparam;

			var query = param.Query;

			if (query.Id.HasValue)
			{
				conditions.Add("ID", query.Id);
				queries.Add("ID={0}ID \n");
			}

			if (query.LinkId.HasValue)
			{
				conditions.Add("LINK_ID", query.LinkId);
				queries.Add("LINK_ID={0}LINK_ID \n");
			}

			if (query.EventId.HasValue)
			{
				conditions.Add("EVENT_ID", query.EventId);
				queries.Add("EVENT_ID={0}EVENT_ID \n");
			}

			if (query.Date.HasValue)
			{
				conditions.Add("DATE", query.Date);
				queries.Add("DATE={0}DATE \n");
			}

			if (query.GreaterEqualDate.HasValue)
			{
				conditions.Add("GE_DATE", query.GreaterEqualDate);
				queries.Add("DATE>={0}GE_DATE \n");
			}

			if (query.LesserEqualDate.HasValue)
			{
				conditions.Add("LE_DATE", query.LesserEqualDate);
				queries.Add("DATE<={0}LE_DATE \n");
			}

			if (!String.IsNullOrEmpty(query.EmpNo))
			{
				conditions.Add("EMP_NO", query.EmpNo);
				queries.Add("EMP_NO={0}EMP_NO \n");
			}

			if (!string.IsNullOrEmpty(query.LikeEmpNo))
			{
				conditions.Add("LIKE_EMP_NO", query.LikeEmpNo.ToUpper());
				// The value is upper-cased here and the column is upper-cased in SQL, with % on
				// both sides, so 'ab' matches any EMP_NO containing AB in any case.
				queries.Add("UPPER([EMP_NO]) LIKE '%' + {0}LIKE_EMP_NO +'%' \n");
			}

			if (!string.IsNullOrEmpty(query.EmpCardNo))
			{
				conditions.Add("EMP_CARD_NO", query.EmpCardNo);
				// One key is used twice, so a single value matches either the worker number or the
				// card number.
				queries.Add("([EMP_NO]={0}EMP_CARD_NO or [CARD_NO]={0}EMP_CARD_NO) \n");
			}

			if (!string.IsNullOrEmpty(query.EmpType))
			{
				conditions.Add("EMP_TYPE", query.EmpType);
				queries.Add("EMP_TYPE={0}EMP_TYPE \n");
			}

			if (!string.IsNullOrEmpty(query.CostCentre))
			{
				conditions.Add("COST_CENTRE_CODE", query.CostCentre);
				queries.Add("COST_CENTRE_CODE={0}COST_CENTRE_CODE \n");
			}

			// Empty entries are not skipped here, unlike in the cost-centre and company lists
			// below.
			if (query.InEmpNo != null && query.InEmpNo.Count > 0)
			{
				string paramKeys = "";

				for (int index = 0; index < query.InEmpNo.Count; index++)
				{
					paramKeys = paramKeys == "" ? "{0}EMP_NO_" + index.ToString(CultureInfo.InvariantCulture) : paramKeys + ",{0}EMP_NO_" + index.ToString(CultureInfo.InvariantCulture);
					conditions.Add("EMP_NO_" + index.ToString(CultureInfo.InvariantCulture), query.InEmpNo[index]);
				}
				queries.Add("EMP_NO  in (" + paramKeys + ") \n");
			}

			if (query.InCostCentre != null && query.InCostCentre.Count > 0)
			{
				string paramKeys = "";
				for (int index = 0; index < query.InCostCentre.Count; index++)
				{
					// Skipped entries leave gaps in the key numbers because the list index is
					// used: ["A","","C"] gives COST_CENTRE_CODE_0 and COST_CENTRE_CODE_2. If every
					// entry is empty, no IN fragment is added.
					if (string.IsNullOrEmpty(query.InCostCentre[index])) continue;
					
					paramKeys = paramKeys == "" ? "{0}COST_CENTRE_CODE_" + index.ToString(CultureInfo.InvariantCulture) : paramKeys + ",{0}COST_CENTRE_CODE_" + index.ToString(CultureInfo.InvariantCulture);
					conditions.Add("COST_CENTRE_CODE_" + index.ToString(CultureInfo.InvariantCulture), query.InCostCentre[index]);
				}
				if (!string.IsNullOrEmpty(paramKeys))
					queries.Add("COST_CENTRE_CODE in (" + paramKeys + ")  \n");
			}

			if (query.InCompany != null && query.InCompany.Count > 0)
			{
				string paramKeys = "";
				for (int index = 0; index < query.InCompany.Count; index++)
				{
					if (string.IsNullOrEmpty(query.InCompany[index])) continue;
					paramKeys = paramKeys == "" ? "{0}COMPANY_CODE_" + index.ToString(CultureInfo.InvariantCulture) : paramKeys + ",{0}COMPANY_CODE_" + index.ToString(CultureInfo.InvariantCulture);
					conditions.Add("COMPANY_CODE_" + index.ToString(CultureInfo.InvariantCulture), query.InCompany[index]);
				}
				if (!string.IsNullOrEmpty(paramKeys))
					queries.Add("COMPANY_CODE in (" + paramKeys + ")  \n");
			}

			if (query.MapFieldGrouping != null)
			{
				// groupIndex runs across all groups, so keys stay unique when groups repeat a
				// field: COMPANY_CODE [X,Y] then COST_CENTRE_CODE [Z] give GROUP_COMPANY_CODE_0,
				// GROUP_COMPANY_CODE_1 and GROUP_COST_CENTRE_CODE_2.
				int groupIndex = 0;
				foreach (var itm in query.MapFieldGrouping)
				{
					if (itm.Values == null)
						continue;
					// Only these two fields are used, and groups naming any other field are
					// ignored. Each group adds its own IN fragment.
					switch (itm.Field)
					{
						case "COMPANY_CODE":
						case "COST_CENTRE_CODE":
							string values = "";
							foreach (var value in itm.Values)
							{
								if (string.IsNullOrEmpty(value)) continue;
									if (values != "") values += ",";
									string key = "GROUP_" + itm.Field + "_" + groupIndex.ToString(CultureInfo.InvariantCulture);
									groupIndex++;
									conditions.Add(key, value);
									values += "{0}" + key;
							}
							if (!string.IsNullOrEmpty(values))
								queries.Add(itm.Field + " in (" + values + ") \n");
							break;
					}
				}
			}
		}

		public override string GetOrderBy(IParam iparam)
		{
			RequisitionParam param = (RequisitionParam)iparam;

			var orderby = string.Empty;

			// Unlisted values, EmpName included, give an empty string; sorting by employee name
			// comes from JoinOrderByWithEmp instead.
			switch (param.OrderBy)
			{
				case RequisitionParam.OrderBys.Id:
					orderby = "ID \n"; break;
                case RequisitionParam.OrderBys.Date_StartTime:
                    orderby = "DATE, START_TIME \n"; break;
                case RequisitionParam.OrderBys.EmpNoAsc:
                    orderby = "EMP_NO \n"; break;
                case RequisitionParam.OrderBys.ActualRouteAscIdDesc:
                    // This case sorts by ID descending only.
                    orderby = "ID desc \n"; break;
            }

			return orderby;
		}

		public override string JoinFieldWithEmp(IParam iparam)
		{
			RequisitionParam param = (RequisitionParam)iparam;

            // Only DistinctEmp gets the name alone. Every other Field value, All and EmpAll_
            // included, adds the full employee column set. The leading comma lets the text follow
            // the main column list.
            switch (param.Field)
			{
                case RequisitionParam.Fields.DistinctEmp:
                    return ", E.EMP_NAME ";
                default:
					return ", E.EMP_NAME, E.EMP_ALIAS, E.DEPARTMENT_CODE, E.COST_CENTRE_CODE, E.COMPANY_CODE, E.LOCATION_CODE, E.HIRED_DATE, E.EMAIL_AC_NO, E.TEL_NO, E.TERMINATION_DATE, E.NEW_IC, E.SEX ";
			}
		}

		public override string JoinOrderByWithEmp(IParam iparam)
		{
			RequisitionParam param = (RequisitionParam)iparam;

			var orderby = string.Empty;

			switch (param.OrderBy)
			{
				case RequisitionParam.OrderBys.EmpName:
					orderby = "E.EMP_NAME \n"; break;
			}

			return orderby;
		}

		public override string JoinFieldWithChild(IParam iparam)
		{
			RequisitionParam param = (RequisitionParam)iparam;

			// The table names here must match those in JoinTableWithChild, because these columns
			// read from the alias C that method introduces. An unknown child gives no columns and
			// no join.
			switch (param.Child.TableName)
			{
				case "CL_EVENT":
					return ", C.DEPARTMENT_CODE, C.LOCATION_CODE, C.EVENT_CODE, C.DESCRIPTION";
				case "CL_TRANS":
					return ", C.STIMEIN, C.STIMEOUT, C.WTIMEIN, C.WTIMEOUT, C.TIMEIN, C.TIMEOUT";
				default:
					return "";
			}
		}

		public override void JoinTableWithChild(IParam iparam)
		{
			RequisitionParam param = (RequisitionParam)iparam;

			switch (param.Child.TableName)
			{
				case "CL_EVENT":
					// The clause is appended to TableName, so each call adds one more join clause
					// to it.
					this.TableName += "left join "
										+ param.Child.TableName + " C ON T.EVENT_ID=C.ID";
					break;
				case "CL_TRANS":
					// CL_TRANS rows are matched on four columns, with the requisition's LINK_ID
					// paired to the child's SHIFT_ID.
					this.TableName += "left join "
										+ param.Child.TableName + " C ON T.LINK_ID=C.SHIFT_ID and T.EVENT_ID=C.EVENT_ID and T.EMP_NO=C.EMP_NO and T.DATE=C.DATE";
					break;
			}
		}
	}
}
