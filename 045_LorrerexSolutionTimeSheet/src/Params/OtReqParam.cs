namespace Lorrerex.Solution.TimeSheet.Params
{
    /// <summary>
    /// The first form of the overtime request query (OtReq mode "1"); the requests share
    /// BRIRENEX_TRANS_REQ with OtReq2, so it is OtReq2Param under its older name.
    /// </summary>
    public class OtReqParam : OtReq2Param
    {
    }
}
