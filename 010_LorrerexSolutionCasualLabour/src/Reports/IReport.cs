/*
 * Defines a report's contract: the caller sets the query parameters, database pointer, credential
 * and casual-labour tokens and an optional date range. The report then supplies a QueryParam,
 * loads its data into a DataSet, and adds objects to a FlexCelReport passed by reference.
 */
using System;
using System.Data;
using System.Data.Odbc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using FlexCel.Report;

namespace Lorrerex.Solution.CasualLabour.Reports
{
	public interface IReport
	{
		ReportParam Param { get; set; }

		DbPointer DbPointer { get; set; }

		CredentialToken CredentialToken { get; set; }

		CasualLabourToken CasualLabourToken { get; set; }

		DateTime? StartDate { get; set; }

		DateTime? EndDate { get; set; }

		QueryParam GetQueryParam();

		DataSet LoadData();

		void AddObjectToFlexcell(ref FlexCelReport flexObj);
	}
}
