namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    /// <summary>
    /// What every claim plug-in (claim card process, ledger …) is; Factory finds them by it.
    /// </summary>
    public interface IBase { }
}
