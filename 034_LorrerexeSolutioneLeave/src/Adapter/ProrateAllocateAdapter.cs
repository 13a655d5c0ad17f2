/*
 * Builds and runs SQL statements against the PRORATEALLOCATE table from a Parameter object, whose
 * nested Query holds column values as strings. Open, Insert, Update and Delete each call
 * GenerateQuery with a process name. GenerateQuery turns every non-empty Query field into a WHERE
 * condition, a SET assignment, or a column and value pair. The calling method then wraps that text
 * and passes it to the DbConnect supplied by the caller. Text values have their quotes doubled by
 * SqlText, and numeric values are checked by SqlNumber before being spliced in. Each method
 * returns true or false, and on a database failure copies the connection's error text into the
 * inherited ErrMsg.
 */
using System;
using System.Data;
using System.Globalization;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave.Adapter
{
	/// <summary>
	/// Derives from ELeaveBasePage, which supplies the ErrMsg property that every method here
	/// writes.
	/// </summary>
	public class ProrateAllocateAdapter : ELeaveBasePage
	{
		/// <summary>
		/// Carries one request: Query holds the column filters or values, and OrderBy, when not
		/// empty, is appended by Open after ORDER BY.
		/// </summary>
		public class Parameter
		{
			/// <summary>
			/// Placed after SELECT by Open; the default "*" reads every column unless a caller
			/// names a list.
			/// </summary>
			public string Field = "*";
			public Query Query = new Query();
			public string GroupBy = string.Empty;
			public string OrderBy = string.Empty;
		}

		/// <summary>
		/// Each field maps to one column, and an empty string leaves that column out of the
		/// generated statement. For LeaveScheme, CompanyCode, Nationality and ChildNat the literal
		/// text "NULL" is a marker. Under that marker Open matches rows where the column is empty
		/// or NULL, while Update and Insert write an empty string.
		/// </summary>
		public class Query
		{
			/// <summary>
			/// Open and Delete read Id as a filter and Update uses it as the row key; Insert never
			/// writes it.
			/// </summary>
			public string Id = "";
			public string LeaveCode = "";
			/// <summary>
			/// NoOfMonths, Entitlement and Id go into the SQL unquoted, so they must pass
			/// SqlNumber; the other fields become quoted text.
			/// </summary>
			public string NoOfMonths = "";
			public string Year = "";
			public string Entitlement = "";
			public string CompanyCode = "";
			public string LeaveScheme = "";
			public string Nationality = "";
			public string ChildNat = "";
		}

		/// <summary>
		/// Fills dtProrateAlloc with rows matching every non-empty Query field. For example,
		/// LeaveCode "AL" and NoOfMonths "6" give SELECT * FROM PRORATEALLOCATE WHERE LEAVE_CODE =
		/// 'AL' AND NO_OF_MONTHS=6. With all fields empty the WHERE is dropped and the whole table
		/// is read. Any exception thrown here returns false without touching ErrMsg.
		/// </summary>
		public bool Open(ref DbConnect dbConn, Parameter prmProrateAlloc, ref DataTable dtProrateAlloc)
		{
			try
			{
				string sQuery = "";
				string sViewTable = prmProrateAlloc.Field;
				string sCriteria = "";
				string sOrderBy = "";
				string sGroupBy = "";

                // GenerateQuery only writes its third argument for INSERT, so sGroupBy stays empty
                // under OPEN; the conditions come back in sCriteria.
                if (!GenerateQuery(prmProrateAlloc, "OPEN", ref sGroupBy, ref sCriteria))
				{
                    ErrMsg = "#error : Generate Query Open Prorate Allocate.";
					return false;
				}

				// WHERE is added only when at least one condition was produced.
				if (sCriteria.Trim() != "")
					sCriteria = " WHERE " + sCriteria + " ";

				if (prmProrateAlloc.OrderBy != "")
					sOrderBy = " ORDER BY " + prmProrateAlloc.OrderBy;

                sQuery = "SELECT " + sViewTable + " FROM PRORATEALLOCATE " + sCriteria + " " + sOrderBy;

				bool bResult = dbConn.OpenTable(sQuery, ref dtProrateAlloc);
				if (!bResult)
					ErrMsg = dbConn.ErrMsg;
				return bResult;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Adds one row holding only the columns whose Query fields are not empty; omitted columns
		/// get the table's default or NULL. GenerateQuery returns the column list in sViewTable and
		/// the values in sCriteria, in the same order, and both are wrapped in parentheses. For
		/// example, LeaveCode "AL" and NoOfMonths "6" give INSERT INTO PRORATEALLOCATE ( LEAVE_CODE
		/// , NO_OF_MONTHS ) VALUES ( 'AL' , 6 ).
		/// </summary>
		public bool Insert(ref DbConnect dbConn, Parameter prmProrateAlloc)
		{
			try
			{
				string sQuery = "";
				string sViewTable = "";
				string sCriteria = "";

				if (!GenerateQuery(prmProrateAlloc, "INSERT", ref sViewTable, ref sCriteria))
				{
                    ErrMsg = "#error : Generate Query Insert Prorate Allocate.";
					return false;
				}

				if (sViewTable != "")
					sViewTable = " ( " + sViewTable + " ) ";
				if (sCriteria != "")
					sCriteria = " ( " + sCriteria + " ) ";

                sQuery = "INSERT INTO PRORATEALLOCATE " + sViewTable + " VALUES " + sCriteria;

				bool bResult = dbConn.ExecuteNonQuery(sQuery, false);
				if (!bResult)
					ErrMsg = dbConn.ErrMsg;
				return bResult;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Changes the row whose ID equals Query.Id, setting each column whose Query field is not
		/// empty; Id itself never enters the SET list. When Id is empty or no column was given,
		/// nothing runs and the method returns true.
		/// </summary>
		public bool Update(ref DbConnect dbConn, Parameter prmProrateAlloc)
		{
			try
			{
				string sQuery = "";
				string sCriteria = "";
				string sOrderBy = "";
				string sHaving = "";

				// sHaving only fills the INSERT column-list slot, so it stays empty here.
				// sCriteria receives comma-joined assignments such as LEAVE_CODE='AL'
				// ,NO_OF_MONTHS=6.
				if (!GenerateQuery(prmProrateAlloc, "UPDATE", ref sHaving, ref sCriteria))
				{
                    ErrMsg = "#error : Generate Query Update Prorate Allocate.";
					return false;
				}

				bool bResult = true;

				if (prmProrateAlloc.Query.Id != "" && sCriteria != "")
				{
					// sOrderBy holds the WHERE clause here. SqlNumber runs outside GenerateQuery,
					// so a non-numeric Id throws into the catch below and returns false with no
					// message set.
					sOrderBy = " WHERE [ID]=" + SqlNumber(prmProrateAlloc.Query.Id);
					sCriteria = " " + sCriteria + " ";

                    sQuery = "UPDATE PRORATEALLOCATE SET " + sCriteria + " " + sOrderBy;

					bResult = dbConn.ExecuteNonQuery(sQuery, false);
					if (!bResult)
						ErrMsg = dbConn.ErrMsg;
				}
				return bResult;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Removes every row matching the conditions Open would use, which is why GenerateQuery is
		/// called with OPEN. Id is included, so a single row can be targeted by Id alone. For
		/// example, ChildNat "NULL" alone deletes rows where CHILDNAT is empty or NULL.
		/// </summary>
		public bool Delete(ref DbConnect dbConn, Parameter prmProrateAlloc)
		{
			try
			{
				string sQuery = "";
				string sCriteria = "";
				string sViewTable = "";

				if (!GenerateQuery(prmProrateAlloc, "OPEN", ref sViewTable, ref sCriteria))
				{
                    ErrMsg = "#error : Generate Query Delete Prorate Allocate.";
					return false;
				}

				bool bResult = true;

				// With every Query field empty the criteria stay blank, and nothing is deleted.
				if (sCriteria.Trim() == "") return true;
				if (sCriteria.Trim() != "")
					sCriteria = " WHERE " + sCriteria + " ";

                sQuery = "DELETE FROM PRORATEALLOCATE " + sCriteria;

				bResult = dbConn.ExecuteNonQuery(sQuery, false);
				if (!bResult)
					ErrMsg = dbConn.ErrMsg;
				return bResult;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Doubles each single quote so a value stays inside its quoted SQL literal: it's becomes
		/// it''s. A null value is returned as null, which concatenation then writes as nothing.
		/// </summary>
		private static string SqlText(string sValue)
		{
			return sValue == null ? sValue : sValue.Replace("'", "''");
		}

		/// <summary>
		/// Returns the text unchanged when it is null, empty, or parses as a decimal under the
		/// invariant culture with NumberStyles.Float. That style allows a sign, a decimal point, an
		/// exponent and surrounding white space, but no thousands separator. So "12.5" and "-3"
		/// pass, while "1,000" or "abc" throw FormatException, which GenerateQuery catches as
		/// false. The caller's text, not the parsed decimal, goes into the SQL.
		/// </summary>
		private static string SqlNumber(string sValue)
		{
			decimal dValue;
			if (string.IsNullOrEmpty(sValue) || decimal.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
				return sValue;
			throw new FormatException("Invalid numeric value.");
		}

		/// <summary>
		/// Adds one fragment per non-empty Query field in a fixed order: LEAVE_CODE, ID,
		/// NO_OF_MONTHS, YEAR, LEAVE_SCHEME, COMPANY_CODE, NATIONALITY, CHILDNAT, ENTITLEMENT.
		/// sProcess picks the form. OPEN joins conditions with AND, UPDATE joins assignments with
		/// commas, and INSERT appends the column name to sViewTable and the value to sQuery. Any
		/// other process adds nothing. Each later field checks whether sQuery already has text to
		/// decide whether a separator is needed.
		/// </summary>
		private bool GenerateQuery(Parameter prmProrateAlloc, string sProcess, ref string sViewTable, ref string sQuery)
		{
			// Only sQuery is reset; sViewTable keeps whatever the caller passed in, which is
			// always an empty string in this class.
			sQuery = "";

			try
			{
				// LEAVE_CODE comes first, so it assigns rather than appends; moved later, it would
				// overwrite the fragments built before it.
				if (prmProrateAlloc.Query.LeaveCode != "")
				{
                    if (sProcess == "OPEN")
						sQuery = " LEAVE_CODE = '" + SqlText(prmProrateAlloc.Query.LeaveCode) + "'";
                    else if (sProcess == "UPDATE")
						sQuery = "LEAVE_CODE='" + SqlText(prmProrateAlloc.Query.LeaveCode) + "'";
                    else if (sProcess == "INSERT")
					{
						sViewTable = "LEAVE_CODE";
						sQuery = "'" + SqlText(prmProrateAlloc.Query.LeaveCode) + "'";
					}
				}

                // ID is added only under OPEN, which also serves Delete; Update applies Id in its
                // own WHERE clause.
                if (prmProrateAlloc.Query.Id != "")
                {
                    if (sProcess == "OPEN")
                        sQuery += (sQuery.Length > 0 ? " AND ID=" + SqlNumber(prmProrateAlloc.Query.Id) + " " : " ID=" + SqlNumber(prmProrateAlloc.Query.Id) + " ");
                }


                if (prmProrateAlloc.Query.NoOfMonths != "")
				{
                    if (sProcess == "OPEN")
						sQuery += (sQuery.Length > 0 ? " AND NO_OF_MONTHS=" + SqlNumber(prmProrateAlloc.Query.NoOfMonths) + " " : " NO_OF_MONTHS=" + SqlNumber(prmProrateAlloc.Query.NoOfMonths) + " ");
                    else if (sProcess == "UPDATE")
						sQuery += (sQuery.Length > 0 ? " ,NO_OF_MONTHS=" + SqlNumber(prmProrateAlloc.Query.NoOfMonths) + " " : " NO_OF_MONTHS=" + SqlNumber(prmProrateAlloc.Query.NoOfMonths) + " ");
                    else if (sProcess == "INSERT")
					{
						sViewTable += (sViewTable.Length > 0 ? " , NO_OF_MONTHS " : " NO_OF_MONTHS ");
						sQuery += (sQuery.Length > 0 ? " , " + SqlNumber(prmProrateAlloc.Query.NoOfMonths) + " " : " " + SqlNumber(prmProrateAlloc.Query.NoOfMonths) + " ");
					}
				}		

				if (prmProrateAlloc.Query.Year != "")
				{
                    if (sProcess == "OPEN")
						sQuery += (sQuery.Length > 0 ? " AND YEAR='" + SqlText(prmProrateAlloc.Query.Year) + "' " : " YEAR='" + SqlText(prmProrateAlloc.Query.Year) + "' ");
                    else if (sProcess == "UPDATE")
						sQuery += (sQuery.Length > 0 ? " ,YEAR='" + SqlText(prmProrateAlloc.Query.Year) + "' " : " YEAR='" + SqlText(prmProrateAlloc.Query.Year) + "' ");
                    else if (sProcess == "INSERT")
					{
						sViewTable += (sViewTable.Length > 0 ? " , YEAR " : " YEAR ");
						sQuery += (sQuery.Length > 0 ? " , '" + SqlText(prmProrateAlloc.Query.Year) + "' " : " '" + SqlText(prmProrateAlloc.Query.Year) + "' ");
					}
				}

                // The "NULL" marker is checked before the general case, so that text is never
                // searched for or stored literally. OPEN treats an empty string and a database
                // NULL alike.
                if (prmProrateAlloc.Query.LeaveScheme != "")
                {
                    if (prmProrateAlloc.Query.LeaveScheme == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) " : " (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ");
                        else if (sProcess == "UPDATE")
                            sQuery += (sQuery.Length > 0 ? " ,LEAVE_SCHEME= '' " : " LEAVE_SCHEME='' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , LEAVE_SCHEME " : " LEAVE_SCHEME ");
                            sQuery += (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND LEAVE_SCHEME='" + SqlText(prmProrateAlloc.Query.LeaveScheme) + "' " : " LEAVE_SCHEME='" + SqlText(prmProrateAlloc.Query.LeaveScheme) + "' ");
                        else if (sProcess == "UPDATE")
                            sQuery += (sQuery.Length > 0 ? " ,LEAVE_SCHEME= '" + SqlText(prmProrateAlloc.Query.LeaveScheme) + "' " : " LEAVE_SCHEME='" + SqlText(prmProrateAlloc.Query.LeaveScheme) + "' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , LEAVE_SCHEME " : " LEAVE_SCHEME ");
                            sQuery += (sQuery.Length > 0 ? " , '" + SqlText(prmProrateAlloc.Query.LeaveScheme) + "' " : " '" + SqlText(prmProrateAlloc.Query.LeaveScheme) + "' ");
                        }
                    }
                }

                // COMPANY_CODE uses the same marker rule; in UPDATE the marker writes an empty
                // string, not a database NULL.
                if (prmProrateAlloc.Query.CompanyCode != "")
                {
                    if (prmProrateAlloc.Query.CompanyCode == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) " : " (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ");
                        else if (sProcess == "UPDATE")
                            sQuery += (sQuery.Length > 0 ? " ,COMPANY_CODE= '' " : " COMPANY_CODE='' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , COMPANY_CODE " : " COMPANY_CODE ");
                            sQuery += (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND COMPANY_CODE='" + SqlText(prmProrateAlloc.Query.CompanyCode) + "' " : " COMPANY_CODE='" + SqlText(prmProrateAlloc.Query.CompanyCode) + "' ");
                        else if (sProcess == "UPDATE")
                            sQuery += (sQuery.Length > 0 ? " ,COMPANY_CODE= '" + SqlText(prmProrateAlloc.Query.CompanyCode) + "' " : " COMPANY_CODE='" + SqlText(prmProrateAlloc.Query.CompanyCode) + "' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , COMPANY_CODE " : " COMPANY_CODE ");
                            sQuery += (sQuery.Length > 0 ? " , '" + SqlText(prmProrateAlloc.Query.CompanyCode) + "' " : " '" + SqlText(prmProrateAlloc.Query.CompanyCode) + "' ");
                        }
                    }
                }

                // NATIONALITY follows the same pattern. In INSERT, the column name and its value
                // are appended together so the two lists stay aligned.
                if (prmProrateAlloc.Query.Nationality != "")
                {
                    if (prmProrateAlloc.Query.Nationality == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND (NATIONALITY='' OR NATIONALITY IS NULL) " : " (NATIONALITY='' OR NATIONALITY IS NULL) ");
                        else if (sProcess == "UPDATE")
                            sQuery += (sQuery.Length > 0 ? " ,NATIONALITY= '' " : " NATIONALITY='' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , NATIONALITY " : " NATIONALITY ");
                            sQuery += (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND NATIONALITY='" + SqlText(prmProrateAlloc.Query.Nationality) + "' " : " NATIONALITY='" + SqlText(prmProrateAlloc.Query.Nationality) + "' ");
                        else if (sProcess == "UPDATE")
                            sQuery += (sQuery.Length > 0 ? " ,NATIONALITY= '" + SqlText(prmProrateAlloc.Query.Nationality) + "' " : " NATIONALITY='" + SqlText(prmProrateAlloc.Query.Nationality) + "' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , NATIONALITY " : " NATIONALITY ");
                            sQuery += (sQuery.Length > 0 ? " , '" + SqlText(prmProrateAlloc.Query.Nationality) + "' " : " '" + SqlText(prmProrateAlloc.Query.Nationality) + "' ");
                        }
                    }
                }

                // CHILDNAT likewise accepts the "NULL" marker; any other value is quoted after
                // SqlText.
                if (prmProrateAlloc.Query.ChildNat != "")
                {
                    if (prmProrateAlloc.Query.ChildNat == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND (CHILDNAT='' OR CHILDNAT IS NULL) " : " (CHILDNAT='' OR CHILDNAT IS NULL) ");
                        else if (sProcess == "UPDATE")
                            sQuery += (sQuery.Length > 0 ? " ,CHILDNAT= '' " : " CHILDNAT='' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , CHILDNAT " : " CHILDNAT ");
                            sQuery += (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else
                    {
                        if (sProcess == "OPEN")
                            sQuery += (sQuery.Length > 0 ? " AND CHILDNAT='" + SqlText(prmProrateAlloc.Query.ChildNat) + "' " : " CHILDNAT='" + SqlText(prmProrateAlloc.Query.ChildNat) + "' ");
                        else if (sProcess == "UPDATE")
                            sQuery += (sQuery.Length > 0 ? " ,CHILDNAT= '" + SqlText(prmProrateAlloc.Query.ChildNat) + "' " : " CHILDNAT='" + SqlText(prmProrateAlloc.Query.ChildNat) + "' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable += (sViewTable.Length > 0 ? " , CHILDNAT " : " CHILDNAT ");
                            sQuery += (sQuery.Length > 0 ? " , '" + SqlText(prmProrateAlloc.Query.ChildNat) + "' " : " '" + SqlText(prmProrateAlloc.Query.ChildNat) + "' ");
                        }
                    }
                }

				// ENTITLEMENT is last and numeric, so it is written unquoted. In INSERT its column
				// and value end both lists.
				if (prmProrateAlloc.Query.Entitlement != "")
				{
                    if (sProcess == "OPEN")
						sQuery += (sQuery.Length > 0 ? " AND ENTITLEMENT=" + SqlNumber(prmProrateAlloc.Query.Entitlement) + " " : " ENTITLEMENT=" + SqlNumber(prmProrateAlloc.Query.Entitlement) + " ");
                    else if (sProcess == "UPDATE")
						sQuery += (sQuery.Length > 0 ? " ,ENTITLEMENT=" + SqlNumber(prmProrateAlloc.Query.Entitlement) + " " : " ENTITLEMENT=" + SqlNumber(prmProrateAlloc.Query.Entitlement) + " ");
                    else if (sProcess == "INSERT")
					{
						sViewTable += (sViewTable.Length > 0 ? " , ENTITLEMENT " : " ENTITLEMENT ");
						sQuery += (sQuery.Length > 0 ? " , " + SqlNumber(prmProrateAlloc.Query.Entitlement) + " " : " " + SqlNumber(prmProrateAlloc.Query.Entitlement) + " ");
					}
				}
			}
			catch
			{
				// Returning false makes the calling method set its own generic message, not the
				// connection's.
				return false;
			}

			return true;
		}
	}
}
