namespace Lorrerex.Solution.Claim.Core.Consts
{
    /// <summary>ResultItem.Status of a claim step: 1 when it succeeded (WebUtil.SaveFile sets 1, or -1 on failure).</summary>
    public enum StatusCode
    {
        Success = 1
    }
}
