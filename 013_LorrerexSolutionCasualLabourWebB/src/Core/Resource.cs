namespace Lorrerex.Solution.CasualLabour.Web.Base.Core
{
    /// <summary>
    /// The module's resources as the scanner pages name them (Core.Resource.Stations, CardActions …).
    /// </summary>
    public class Resource : Lorrerex.Solution.CasualLabour.Core.Resource
    {
    }
}
