namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LEAVESET (the leave periods; LeaveSetAdapter reads them).
    /// </summary>
    public class LeaveSetEntity : BaseEntity
    {
        public LeaveSetEntity() : base("LEAVESET", "PERIOD") { }
    }
}
