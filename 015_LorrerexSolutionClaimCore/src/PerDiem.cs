namespace Lorrerex.Solution.Claim.Core
{
    /// <summary>
    /// Per diem rates (PerDiemEntity.Event): the full days between departure and return, the
    /// departure day and the return day, numbered as Resource.GetPerDiemEvent stores them.
    /// </summary>
    public static class PerDiem
    {
        public enum Event { Between = 0, Before = 1, After = 2 }
    }
}
