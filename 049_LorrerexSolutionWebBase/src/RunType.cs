/*
 * Names three run modes: All, Load and Init.
 */
namespace Lorrerex.Solution.Web.Base
{
    public enum RunType
    {
        All,
        Load,
        Init
    }
}
