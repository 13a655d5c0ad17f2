/*
 * Declares a FlexCel report that holds database, credential and token context, with steps to load
 * a DataSet, check parameters, pick the paper size and fill a FlexCelReport.
 */
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using System.Data;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Reports
{
    public interface IReport
    {
        DbPointer DbPointer { get; set; }
        CredentialToken CredentialToken { get; set; }
        BaseToken Token { get; set; }

        string Name { get; set; }

        IControl GetControls<T>();
        DataSet LoadData(IParam iparam);
        string Validate(IParam iparam);
        TPaperSize GetPaperSize();
        /// <summary>
        /// flexObj is passed by ref, so an implementation may replace the caller's object.
        /// </summary>
        void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null);
    }
}
