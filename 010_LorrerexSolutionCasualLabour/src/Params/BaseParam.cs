/*
 * Empty subclass giving casual-labour parameter classes the shared scanner base.
 */
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
namespace Lorrerex.Solution.CasualLabour.Params
{
    public class BaseParam : Shared.Scanner.Params.BaseParam 
    {
        
    }
}
