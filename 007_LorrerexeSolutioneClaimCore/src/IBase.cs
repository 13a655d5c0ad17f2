namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// What every eClaim plug-in (approval flow, claim card process …) is; Factory finds them by it.
    /// </summary>
    public interface IBase { }
}
