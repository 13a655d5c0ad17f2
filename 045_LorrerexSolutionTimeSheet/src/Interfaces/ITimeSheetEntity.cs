namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    /// <summary>
    /// A time-sheet row (TimeSheetEntity); handlers cast it back to their entity class.
    /// </summary>
    public interface ITimeSheetEntity { }

    /// <summary>
    /// A shift (ShiftEntity).
    /// </summary>
    public interface IShiftEntity { }

    /// <summary>
    /// A time-sheet query's parameter set (TimeSheetParam).
    /// </summary>
    public interface ITimeSheetParam { }
}
