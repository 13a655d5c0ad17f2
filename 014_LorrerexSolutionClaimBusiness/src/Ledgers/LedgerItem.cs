/*
 * Base ledger report logic: it builds a control set with fixed on/off flags, validates that a date
 * range or period was chosen, and prepares a FlexCel report with a code-description table and a
 * TrimEnd function. LoadData returns null at this level. Protected helpers build fixed-width text
 * and CSV fields and read values from the first row of a settings table.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Data;
using FlexCel.Report;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Data.Misc;
using Lorrerex.DbUtil;

using Lorrerex.Misc;
using Lorrerex.Misc.FastReflectionLib;

using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Utils;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Tokens;

namespace Lorrerex.Solution.Claim.Business.Ledgers
{
	public class LedgerItem : ILedger
	{
		#region constant

		public const string GlTemplate = "GLTemplate";
		public const string RecordTypeSetting = "RecordTypeSetting";
		#endregion
		#region Public Properties

		public DbPointer DbPointer { get; set; }
		public CredentialToken CredentialToken { get; set; }
		public BaseToken Token { get; set; }
		public CustomException CustomException { get; set; }
		#endregion
		#region Public Methods

		public virtual IControl GetControls<T>()
		{
			Type tType = typeof(T);

			// T needs a public parameterless constructor, or cInfo is null; the dynamic
			// assignments below fail at runtime unless T has each property.
			ConstructorInfo cInfo = tType.GetConstructor(Type.EmptyTypes);
            T tObject = (T)cInfo.FastInvoke(null);

			dynamic tDynamic = tObject;

			tDynamic.MapFieldGrouping = null;
			tDynamic.VisibleEmpLookUp = false;
			tDynamic.ClaimCode = false;
			tDynamic.SubmissionDate = false;

			tDynamic.DateRange = true;
			tDynamic.Format = true;
			tDynamic.Period = false;
			tDynamic.Cycle = false;

			tDynamic.GroupBy = true;
			tDynamic.SortBy = true;

			tDynamic.DocumentDate = false;

			tDynamic.Lock = false;

			return tDynamic;
		}

		public virtual ResultItem Validate(IParam iparam)
		{
			LedgerParam tParam = (LedgerParam)iparam;
			// Passes with both dates or a non-empty Period; e.g. StartDate set, EndDate null and
			// Period empty fails.
			if ((tParam.StartDate == null || tParam.EndDate == null) &&
				string.IsNullOrEmpty(tParam.Period))
			{
				return new ResultItem()
				{
					Message = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Approval Date"),
					Status = Status.InvalidData
				};
			}

			if (tParam.StartDate != null && tParam.EndDate != null && tParam.EndDate.Value < tParam.StartDate.Value)
			{
				return new ResultItem()
				{
					Message = string.Format("{0} must be greater than {1}.", "Date To", " Data From"),
					Status = Status.InvalidData
				};
			}

			return new ResultItem() { Status = Status.Successful };
		}

		public virtual DataSet LoadData(IParam iparam)
		{
			return null;
		}

		public virtual void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
		{
			if (ds != null)
				ds.Tables.Add(this.GetCodeDescTable().Copy());

			// Registered so templates can call TrimEnd(...) by name.
			flexObj.SetUserFunction("TrimEnd", new TrimImp());
		}
		#endregion

		#region customize fucntion

		protected class TrimImp : TFlexCelUserFunction
		{
			public override object Evaluate(object[] parameters)
			{
				// Returns the trimmed first argument, or null when it is null or trims to empty.
				if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToTrim()))
				{
					return parameters[0].ToTrim();
				}
				return null;
			}
		}

		#endregion

		#region function
		protected DataTable GetCodeDescTable()
		{
			CodeManager tManager = new CodeManager(this.CredentialToken);
			DataTable tCodeDesc = tManager.GetAllCode();
			tCodeDesc.TableName = "CODEDESC";
			return tCodeDesc;
		}

		protected void GetText(ref StringBuilder sb, string data, int startIndex, int length)
		{
			// Appends data padded or cut to exactly length characters; e.g. "AB" with length 5
			// appends "AB" plus GetNullOrZeroText(3). Nothing is appended when startIndex or
			// length is 0 or less.
			if (startIndex > 0 && length > 0)
			{
				if (!string.IsNullOrEmpty(data))
				{
					if (data.Length < length) sb.Append(data + FormatUtil.GetNullOrZeroText(length - data.Length));
					else sb.Append(data.Substring(0, length));
				}
				else
				{
					sb.Append(FormatUtil.GetNullOrZeroText(length));
				}
			}
		}

		protected void GetCsv(ref StringBuilder sb, string data)
		{
			// Commas are removed so a value can't split into two fields; each field ends with a
			// comma, so a row ends with one too.
			sb.Append(data.Replace(",", "") + ",");
		}

		protected string GetDocumentType(DataTable dt, string compareValue)
		{
			if (dt.Rows.Count > 0)
			{
				string strGLCompanyCode = ((ClaimToken)Token).GlCompanyCode;
				// Entries are split as stored, so spaces stay and " B" won't match "B".
				string[] EEList = dt.Rows[0]["EE"].ToTrim().Split(',');
				string[] EPList = dt.Rows[0]["EP"].ToTrim().Split(',');

				// EE is checked first, so a value in both lists gives "EE"; no rows or no match
				// gives an empty string.
				if (EEList.Contains(compareValue)) return "EE";
				if (EPList.Contains(compareValue)) return "EP";
			}

			return string.Empty;
		}

		protected string GetSetting(DataTable dt, string field)
		{
			// Throws on an empty table, since row 0 is read directly.
			return dt.Rows[0][field].ToTrim();
		}

		#endregion

	}
}
