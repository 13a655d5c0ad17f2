/*
 * Declares a ledger report contract that validates parameters, loads a data set and adds objects
 * to a FlexCel report, with pointer, credential and token properties.
 */
using FlexCel.Report;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    public interface ILedger : IBase
    {
        Lorrerex.Shared.Items.DbPointer DbPointer { get; set; }
        CredentialToken CredentialToken { get; set; }
        BaseToken Token { get; set; }
        IControl GetControls<T>();
        ResultItem Validate(IParam iparam);
        DataSet LoadData(IParam iparam);
        /// <summary>
        /// The report is passed by ref, and ds defaults to null.
        /// </summary>
        void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null);
    }
}
