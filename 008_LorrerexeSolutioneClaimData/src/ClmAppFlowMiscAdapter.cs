/*
 * Reads and maintains rows of CLM_APP_FLOW_MISC, each written with a ROUTE_TO_SELF_CATEGORY flag
 * and a CATEGORY_CODE, through a DbConnect owned by the caller. Open and GetAll load rows into a
 * named result table on the connection: Open applies a parameterized filter, GetAll applies none.
 * Insert, Update and Delete build their statements from value and key dictionaries through the
 * inherited GetCombinedSqlString. GetApprovalCategory reads CATEGORY_CODE as a single scalar. The
 * other methods report failure by returning false and copying the connection's ErrMsg.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
	public class ClmAppFlowMiscAdapter : BaseAdapter
	{
		#region Query Criteria
		/// <summary>
		/// Open builds its filter from Id, when above zero, and from RouteToSelfCategory, which
		/// starts out false.
		/// </summary>
		public class Query
		{
			public int Id = 0;
			public bool RouteToSelfCategory = false;
			public string CategoryCode;
		}
		#endregion

		#region Parameter
		public class Parameter
		{
			public Field Field = Field.Default;
			public Query Query = new Query();
			public GroupBy GroupBy;
			public OrderBy OrderBy;
		}
		#endregion

		#region Public Enumeration
		public enum Field
		{
			Default
		}
		#endregion

		private readonly string TableName = "CLM_APP_FLOW_MISC";

		#region Open
		public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmAppFlow)
		{
			Dictionary<string, object> dctParam = new Dictionary<string, object>();

			string sWhereClause = string.Empty;

			if (prmAppFlow.Query.Id > 0)
			{
				sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
				sWhereClause += "ID=" + dbConn.ParamSyntax + "ID";
				dctParam.Add("ID", prmAppFlow.Query.Id);
			}

			// Unlike the Id test, this condition is added on every call, so Open always filters on
			// the flag. With a default Query it returns only rows whose ROUTE_TO_SELF_CATEGORY
			// equals false. With Id 3 and the flag true, the clause becomes " where ID=<p>ID and
			// ROUTE_TO_SELF_CATEGORY=<p>ROUTE_TO_SELF_CATEGORY", where <p> is dbConn.ParamSyntax.
			sWhereClause += sWhereClause.Length > 0 ? " and " : " where ";
			sWhereClause += "ROUTE_TO_SELF_CATEGORY=" + dbConn.ParamSyntax + "ROUTE_TO_SELF_CATEGORY";
			dctParam.Add("ROUTE_TO_SELF_CATEGORY", prmAppFlow.Query.RouteToSelfCategory);

			string sQueryFields = "*";
			string sOrderBy = "";

			string sSql = "select " + sQueryFields + " from {0} {1} {2}";
			sSql = string.Format(sSql, TableName, sWhereClause, sOrderBy);

			bool bResult = dbConn.OpenTable(sSql, sTableName, dctParam);

			if (!bResult)
			{
				ErrMsg = dbConn.ErrMsg;
			}
			return bResult;
		}
		#endregion

		/// <summary>
		/// Loads every row of the table into the result table sTableName. The where and order slots
		/// are empty, and OpenTable is called without a parameter dictionary.
		/// </summary>
		public bool GetAll(ref DbConnect dbConn, string sTableName)
		{

			string sWhereClause = string.Empty;

			string sQueryFields = "*";
			string sOrderBy = "";

			string sSql = "select " + sQueryFields + " from {0} {1} {2}";
			sSql = string.Format(sSql, TableName, sWhereClause, sOrderBy);

			bool bResult = dbConn.OpenTable(sSql, sTableName);

			if (!bResult)
			{
				ErrMsg = dbConn.ErrMsg;
			}
			return bResult;
		}


		#region Insert
		public bool Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowMiscItem itmAppFlowMisc)
		{
			#region Parameterized values
			// ID is not written here. These two entries supply both the column list and the
			// placeholder list built below, and they are also the parameter values handed to
			// ExecuteNonQuery.
			Dictionary<string, object> dctValues = new Dictionary<string, object>
			{
				{ "ROUTE_TO_SELF_CATEGORY", itmAppFlowMisc.Route_To_Self_Category },
				{ "CATEGORY_CODE", itmAppFlowMisc.Category_Code },
			};
			#endregion

			// constructing both Column Names and Column Values
			string sColumns = GetCombinedSqlString(dbConn, Operation.Insert, dctValues);
			string sParamSyntax = GetCombinedSqlString(dbConn, Operation.InsertParams, dctValues);

			string sSql = "insert into {0}({1}) values({2})";
			sSql = string.Format(sSql, TableName, sColumns, sParamSyntax);

			bool bResult = dbConn.ExecuteNonQuery(sSql, bWithTrans, dctValues);

			if (!bResult)
			{
				ErrMsg = dbConn.ErrMsg;
			}
			return bResult;
		}
		#endregion

		#region Update
		/// <summary>
		/// The row to change is located by ID alone, taken from the item as it stands, while both
		/// other columns are always overwritten.
		/// </summary>
		public bool Update(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowMiscItem itmAppFlowMisc)
		{
			#region Parameterized values and reference keys

			// List of Column Names and Values to update
			Dictionary<string, object> dctValues = new Dictionary<string, object>
			{
				{ "ROUTE_TO_SELF_CATEGORY", itmAppFlowMisc.Route_To_Self_Category },
				{ "CATEGORY_CODE", itmAppFlowMisc.Category_Code },
			};

			// Criteria if update is to be done for a particular row or rows
			Dictionary<string, object> dctRefKeys = new Dictionary<string, object>
			{
				{ "ID", itmAppFlowMisc.Id },
			};

			#endregion

			// constructing Column Names and Column Values
			string sColumns = GetCombinedSqlString(dbConn, Operation.Update, dctValues);
			string sWhereClause = GetCombinedSqlString(dbConn, Operation.WhereUpdateDelete, dctRefKeys);

			string sSql = "update {0} set {1} where {2}";
			sSql = string.Format(sSql, TableName, sColumns, sWhereClause);

			// The set values and the ID key are merged into one dictionary because the statement
			// needs parameters for both the set list and the where clause.
			bool bResult = dbConn.ExecuteNonQuery(sSql, bWithTrans, GetCombinedDictionary(dctValues, dctRefKeys));

			if (!bResult)
			{
				ErrMsg = dbConn.ErrMsg;
			}
			return bResult;
		}
		#endregion

		#region Delete
		public bool Delete(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowMiscItem itmAppFlowMisc)
		{
			#region Parameterized values and reference keys
			// Criteria if delete is to be done for a particular row or rows
			Dictionary<string, object> dctRefKeys = new Dictionary<string, object>();
				if (itmAppFlowMisc.Id > 0) dctRefKeys.Add("ID", itmAppFlowMisc.Id);
			#endregion

			// constructing the where clause
			string sWhereClause = GetCombinedSqlString(dbConn, Operation.WhereUpdateDelete, dctRefKeys);

			string sSql = "delete from {0} ";
			// The where text is appended only when dctRefKeys has an entry, so an item whose Id is
			// zero or less yields a statement without a where clause.
			sSql += dctRefKeys.Count > 0 ? " where {1} " : "";
			sSql = string.Format(sSql, TableName, sWhereClause);

			bool bResult = dbConn.ExecuteNonQuery(sSql, bWithTrans, dctRefKeys);

			if (!bResult)
			{
				ErrMsg = dbConn.ErrMsg;
			}
			return bResult;
		}
		#endregion

		#region UTILITY METHODS
		/// <summary>
		/// Selects CATEGORY_CODE with no where clause or ordering and returns the scalar that
		/// ExecuteScalar yields, running outside a transaction.
		/// </summary>
		public string GetApprovalCategory(ref DbConnect dbConn)
		{
			string sSql = "SELECT CATEGORY_CODE FROM {0}";
			sSql = string.Format(sSql, TableName);

			string sResult = string.Empty;
			bool bResult = dbConn.ExecuteScalar(sSql, false, ref sResult);
			// On failure this returns string.Empty and, unlike the other methods, does not set
			// ErrMsg.
			if (!bResult)
			{
				return string.Empty;
			}
			return sResult;
		}
		#endregion
	}
}
