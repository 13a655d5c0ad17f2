/*
 * Builds and runs queries for notification data through a shared database helper. Filter values go
 * into a name-to-value dictionary, and the SQL fragments refer to them by name, so they are passed
 * as parameters. GetData first rewrites the item's SQL for the #TODAY token and then turns
 * numbered #P markers into named arguments. GetRoute assembles a route query from link IDs and
 * flow.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.Data.Helpers;

using Lorrerex.Shared.Interfaces;

using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters {

	public class NotifyAdapter : BaseAdapter {
		
		/// <summary>
		/// Default table name; the TableName setter can replace it per instance.
		/// </summary>
		string _tableName = "CFG_NOTIFY";

		public NotifyAdapter(Lorrerex.Shared.Items.DbPointer dbPointer) : base(dbPointer) {
		}

		public override string TableName 	{
			get {
			return _tableName; }
			set {
			_tableName = value; }
		}

		/// <summary>
		/// DistinctValue narrows the select list to distinct VALUE; any other field selects every
		/// column.
		/// </summary>
		public override string GetField(IParam iparam) {
			
			NotifyParam param = (NotifyParam) iparam;
			
			switch (param.Field) {
				case NotifyParam.Fields.DistinctValue:
					return "distinct VALUE";
				default:
					return "*";
			}
		}

		/// <summary>
		/// Each filter that is set adds a value under its name and a fragment whose {0} precedes
		/// that same name; unset filters add nothing.
		/// </summary>
		public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions) {
			
			NotifyParam param = (NotifyParam) iparam;

			if (param.Query.Id.HasValue) {
				conditions.Add("ID", param.Query.Id);
				queries.Add("ID={0}ID \n"); }
			
			if (!String.IsNullOrEmpty(param.Query.Module)) {
				conditions.Add("MODULE", param.Query.Module);
				queries.Add("MODULE={0}MODULE \n"); }
			
			if (!String.IsNullOrEmpty(param.Query.Value)) {
				conditions.Add("VALUE", param.Query.Value);
				queries.Add("VALUE={0}VALUE \n"); }
		}

		public DataTable GetData<T>(IItem iitem, string tableName = null) {
            if (String.IsNullOrEmpty(tableName)) tableName = "TRANS";
			
			// Must run first: it replaces #TODAY in the item's SqlData, which is read just below.
			this.GetQuery<T>(iitem);

			dynamic item = (T) iitem;

			dynamic sql = item.SqlData;

  			dynamic param = item.Arguments;

			Dictionary<string, object> conditions = new Dictionary<string, object>();

			// Binds markers in order. With two arguments and SQL "A='#P1' and B=#P2", the markers
			// become the parameter syntax plus ARG_1 and ARG_2, and the loop ends at index 3. It
			// also stops at the first marker that is absent or has no argument.
			for (int index = 1; true; ) {
				string marker = "#P" + index;
				if (sql.Contains(marker) && param.Length >= index) {
					string name = "ARG_" + index.ToString(CultureInfo.InvariantCulture);
					// The quoted form is replaced first so quotes around a marker do not stay
					// around the parameter.
					sql = sql.Replace("'" + marker + "'", DbConnToken.ParamSyntax + name);
					sql = sql.Replace(marker, DbConnToken.ParamSyntax + name);
					conditions.Add(name, (object) param[index - 1]);
					index++;
				} else
					break;
			}

			return DbHelperFactory.Instance(this.DbConnToken).OpenTable(sql, tableName, conditions);
		}	

		public DataTable GetVariable<T>(IItem iitem, string tableName = null) {
			if (String.IsNullOrEmpty(tableName)) tableName = "VARIABLE";

			dynamic item = (T) iitem;

			// Runs SqlVariable as it stands, with no parameters.
			return DbHelperFactory.Instance(this.DbConnToken).OpenTable(item.SqlVariable, tableName);
		}
		
		public virtual void GetQuery<T>(IItem iitem) {
			dynamic item = (T) iitem;

			// The dynamic argument resolves at run time to the single-argument overload below.
			this.GetQuery(item);
		}

		public virtual void GetQuery(dynamic item) {
			if ((item.SqlData.Contains("#TODAY"))) {
				// Inserts today's date as a quoted yyyy-MM-dd literal straight into the SQL text.
				item.SqlData = item.SqlData.Replace("#TODAY", "'" + DateTime.Today.ToString("yyyy-MM-dd") + "'");
			}
		}

		public virtual DataTable GetRoute(NotifyItem item) {
			Dictionary<string, object> conditions = new Dictionary<string, object>();
			List<string> queries = new List<string>();
			
			if (item.TransId != null) {
				conditions.Add("LINK_ID", item.TransId);
				queries.Add("LINK_ID={0}LINK_ID \n"); }

			// Builds one numbered parameter per ID for an IN list; values "a " and " b" give
			// LINK_ID_0 = "a" and LINK_ID_1 = "b".
			if (item.TransIds != null && item.TransIds.Count > 0) {
				var transIds = "";
				for (int index = 0; index < item.TransIds.Count; index++) {
					if (transIds == "") {
						transIds = DbConnToken.ParamSyntax + "LINK_ID_" + index.ToString(CultureInfo.InvariantCulture);
					} else {
						transIds = transIds + "," + DbConnToken.ParamSyntax + "LINK_ID_" + index.ToString(CultureInfo.InvariantCulture);
					}

					conditions.Add("LINK_ID_" + index.ToString(CultureInfo.InvariantCulture), item.TransIds[index].Trim());
				}

				queries.Add("LINK_ID in (" + transIds + ") \n");
			}

			if (!String.IsNullOrEmpty(item.Flow)) { 
				conditions.Add("FLOW", item.Flow);
				queries.Add("FLOW={0}FLOW \n"); }
			
			var routeSQL = "select * from " + item.RouteTable + " " + JoinQuery(queries, "") + " AND ROLE='sup'  ORDER BY LINK_ID, LEVEL, STANDIN_LEVEL, ID";

			return DbHelperFactory.Instance(this.DbConnToken).OpenTable(routeSQL, item.RouteTable, conditions);
		}
	}
}
