/*
 * Reads and writes rows of the E_SETUP0 table through the BaseAdapter helpers. Open turns the
 * non-empty fields of a Parameter's Query into an AND-joined where clause with named parameters,
 * picks an ordering and runs the select through a DbHelper built from DbConnToken. Insert, Update
 * and Delete map a MiscSettingItem into column/value dictionaries and pass them to DoInsert,
 * DoUpdate and DoDelete. Update locates rows by PARAM and CATEGORY; Delete uses ID when it is set
 * and otherwise the same pair.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.DbUtil.DbHelpers;
using Lorrerex.eSolution.Class;
using Lorrerex.Engine.Shared.Class;

namespace Lorrerex.Engine.Shared.Adapter
{
	public sealed partial class ParameterAdapter : BaseAdapter
	{
		/// <summary>
		/// Filter and ordering options for Open; OrderBy starts as OrderBy.Param, its first member,
		/// so Open sorts by PARAM unless SortOrder is chosen.
		/// </summary>
		public class Parameter
		{
			public Field Field;
			public Query Query;
			public GroupBy GroupBy;
			public OrderBy OrderBy;

			public Parameter()
			{
				Query = new Query();
			}
		}

		/// <summary>
		/// Every string here starts as null, so a fresh Query adds no condition and Open returns
		/// all rows.
		/// </summary>
		public struct Query
		{
			public int Id;
			public int nId;
			public string Param;
			public string Category;
			public string Value;
			public string Memo;
			public string SubQueryString;
			public string SubCategory;
			public string Module;
			public string Access;
			public string Visible;
			/// <summary>
			/// Values matched with an IN list on PARAM, ANDed with any other conditions, including
			/// an equality on Param.
			/// </summary>
			public List<string> lstParam;
		}

		public enum Field
		{
			Default
		}

		public enum OrderBy
		{
			Param,
			SortOrder,
		}

		public override string TableName
		{
			get
			{
				return "E_SETUP0";
			}
		}

		public ParameterAdapter(DbPointer dbPointer)
			: base(dbPointer)
		{
		}

		/// <summary>
		/// Open builds its where clause in a fixed order, each set filter adding one condition.
		/// With Param "A" and Category "B", the clause is " where  PARAM=" followed by the
		/// parameter prefix and PARAM, then " and  CATEGORY=" followed by the prefix and CATEGORY,
		/// with "A" and "B" bound under those keys.
		/// </summary>
		public DataTable Open(string sTableName, Parameter prmMiscSetting)
		{
			Dictionary<string, object> dicParam = new Dictionary<string, object>();

			string sWhere = string.Empty;
			if (!string.IsNullOrEmpty(prmMiscSetting.Query.Param))
			{
				dicParam.Add("PARAM", prmMiscSetting.Query.Param);

				// The first condition adds " where " and each later one adds " and ".
				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " PARAM=" + DbConnToken.ParamSyntax + "PARAM";
			}

			if (!string.IsNullOrEmpty(prmMiscSetting.Query.Category))
			{
				dicParam.Add("CATEGORY", prmMiscSetting.Query.Category);

				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " CATEGORY=" + DbConnToken.ParamSyntax + "CATEGORY";
			}

			if (!string.IsNullOrEmpty(prmMiscSetting.Query.Value))
			{
				dicParam.Add("VALUE", prmMiscSetting.Query.Value);

				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " VALUE=" + DbConnToken.ParamSyntax + "VALUE";
			}

			// SubQueryString is appended as written and binds no parameter.
			if (!string.IsNullOrEmpty(prmMiscSetting.Query.SubQueryString))
			{
				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " " + prmMiscSetting.Query.SubQueryString;
			}

			if (!string.IsNullOrEmpty(prmMiscSetting.Query.SubCategory))
			{
				dicParam.Add("SUB_CATEGORY", prmMiscSetting.Query.SubCategory);

				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " SUB_CATEGORY=" + DbConnToken.ParamSyntax + "SUB_CATEGORY";
			}

			if (!string.IsNullOrEmpty(prmMiscSetting.Query.Module))
			{
				dicParam.Add("MODULE", prmMiscSetting.Query.Module);

				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " MODULE=" + DbConnToken.ParamSyntax + "MODULE";
			}

			if (!string.IsNullOrEmpty(prmMiscSetting.Query.Memo))
			{
				dicParam.Add("MEMO", prmMiscSetting.Query.Memo);

				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " MEMO=" + DbConnToken.ParamSyntax + "MEMO";
			}

			if (!string.IsNullOrEmpty(prmMiscSetting.Query.Access))
			{
				dicParam.Add("ACCESS", prmMiscSetting.Query.Access);

				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " ACCESS=" + DbConnToken.ParamSyntax + "ACCESS";
			}

			if (!string.IsNullOrEmpty(prmMiscSetting.Query.Visible))
			{
				dicParam.Add("VISIBLE", prmMiscSetting.Query.Visible);

				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " VISIBLE=" + DbConnToken.ParamSyntax + "VISIBLE";
			}
			
			if (prmMiscSetting.Query.lstParam != null && prmMiscSetting.Query.lstParam.Count > 0)
			{
				List<string> lstParamNames = new List<string>();
				// Each value gets its own key, PARAM_IN0, PARAM_IN1 and so on, so three values
				// yield an IN list of three prefixed names.
				for (int nIndex = 0; nIndex < prmMiscSetting.Query.lstParam.Count; nIndex++)
				{
					string sKey = "PARAM_IN" + nIndex;
					dicParam.Add(sKey, prmMiscSetting.Query.lstParam[nIndex]);
					lstParamNames.Add(DbConnToken.ParamSyntax + sKey);
				}
				string sSpliteParams = string.Join(",", lstParamNames);

				sWhere += (sWhere.Length > 0) ? " and " : " where ";
				sWhere += " PARAM in (" + sSpliteParams + ")";
			}

			string sFields = "PARAM,SUB_CATEGORY,MEMO,CATEGORY,VALUE,DESCR,SORT_ORDER,ID,MODULE,VISIBLE,COLUMN_INDEX";

			string sOrder = "";

			// Any OrderBy other than SortOrder falls back to sorting by PARAM ascending.
			if (prmMiscSetting.OrderBy == OrderBy.SortOrder)
			{
				sOrder = "order by SORT_ORDER";
			}
			else
				sOrder = "order by PARAM asc";

			// Slots fill as fields, table, where and order; an empty where leaves the select
			// unfiltered.
			string sQueryCmd = "select {2} from {3} {0} {1}";

			sQueryCmd = string.Format(sQueryCmd, sWhere, sOrder, sFields, TableName);
			IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);

			DataTable dtbMiscSetting = dbHelper.OpenTable(sQueryCmd, sTableName, dicParam);

			if (dtbMiscSetting == null)
			{
				ErrMsg = null;
			}

			return dtbMiscSetting;
		}

		/// <summary>
		/// ID and SORT_ORDER are not supplied, so whatever the database or DoInsert sets for them
		/// applies.
		/// </summary>
		public int Insert(MiscSettingItem itmMiscSetting)
		{
			Dictionary<string, object> dicData = new Dictionary<string, object>();
			dicData.Add("PARAM", itmMiscSetting.Param);
			dicData.Add("VALUE", itmMiscSetting.Value);
			dicData.Add("MEMO", itmMiscSetting.Memo);
			dicData.Add("CATEGORY", itmMiscSetting.Category);
			dicData.Add("SUB_CATEGORY", itmMiscSetting.SubCategory);
			dicData.Add("MODULE", itmMiscSetting.Module);
			dicData.Add("VISIBLE", itmMiscSetting.Visible);
			dicData.Add("COLUMN_INDEX", itmMiscSetting.ColumnIndex);
			dicData.Add("DESCR", itmMiscSetting.Descr);

			int nEffect = DoInsert(dicData, null);

			if (nEffect <= 0)
			{
				ErrMsg = null;
			}

			return nEffect;
		}

		/// <summary>
		/// VALUE, MEMO, SORT_ORDER and SUB_CATEGORY are always written, even when null; VISIBLE is
		/// written only when non-empty, which keeps the stored value otherwise.
		/// </summary>
		public int Update(MiscSettingItem itmMiscSetting)
		{
			Dictionary<string, object> dicData = new Dictionary<string, object>();

			dicData.Add("VALUE", itmMiscSetting.Value);
			dicData.Add("MEMO", itmMiscSetting.Memo);
			dicData.Add("SORT_ORDER", itmMiscSetting.SortOrder);
			dicData.Add("SUB_CATEGORY", itmMiscSetting.SubCategory);
			if (!string.IsNullOrEmpty(itmMiscSetting.Visible))
			{
				dicData.Add("VISIBLE", itmMiscSetting.Visible);
			}

			// The key pair selects the rows to change, so PARAM and CATEGORY themselves are never
			// updated here.
			Dictionary<string, object> dicKey = new Dictionary<string, object>();

			dicKey.Add("PARAM", itmMiscSetting.Param);
			dicKey.Add("CATEGORY", itmMiscSetting.Category);

			int nEffect = DoUpdate(dicData, dicKey, null);

			if (nEffect == 0)
			{
				ErrMsg = null;
			}

			return nEffect;
		}

		public int Delete(MiscSettingItem itmMiscSetting)
		{
			Dictionary<string, object> dicKey = new Dictionary<string, object>();

			// A non-empty Id targets one row; otherwise every row matching both PARAM and CATEGORY
			// is deleted.
			if (!string.IsNullOrEmpty(itmMiscSetting.Id))
			{
				dicKey.Add("ID", itmMiscSetting.Id);
			}
			else
			{
				dicKey.Add("PARAM", itmMiscSetting.Param);
				dicKey.Add("CATEGORY", itmMiscSetting.Category);
			}

			int nEffect = DoDelete(dicKey, null);

			if (nEffect <= 0)
			{
				ErrMsg = null;
			}

			return nEffect;
		}
	}
}
