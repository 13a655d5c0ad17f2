namespace Lorrerex.Shared.Interfaces
{
    /// <summary>
    /// A query's parameter set (BaseParam, BaseReportParam …); adapters cast it back to their own
    /// param class.
    /// </summary>
    public interface IParam { }

    /// <summary>
    /// A data item handed to notifications, pushes and the approval flow (BaseDataItem …).
    /// </summary>
    public interface IItem { }

    /// <summary>
    /// The selection criteria a report offers (BaseReportControl …).
    /// </summary>
    public interface IControl { }

    /// <summary>
    /// A handler; BaseHandler.GetHandler finds plug-in handlers by this interface's name.
    /// </summary>
    public interface IBaseHandler { }
}
