namespace Lorrerex.Solution.TimeSheet.Params
{
    /// <summary>
    /// The shared ApprovalParam with the time-sheet filters; Query also stands as the shared Query, so the
    /// shared adapter reads the same filters.
    /// </summary>
    public class ApprovalParam : Shared.Params.ApprovalParam
    {
        public new TimeSheet.Params.Querys.ApprovalQuerys Query = new TimeSheet.Params.Querys.ApprovalQuerys();

        public ApprovalParam()
        {
            base.Query = Query;
        }
    }
}
