namespace Lorrerex.Solution.Shared.Interfaces
{
    /// <summary>
    /// A module of module.xml (ModuleEntity), as ModuleHandler.LocateModule finds it.
    /// </summary>
    public interface IModule { }
}
