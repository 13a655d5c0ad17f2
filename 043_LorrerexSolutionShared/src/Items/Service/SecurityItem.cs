/*
 * Holds a client id and licence string as two settable properties.
 */
namespace Lorrerex.Solution.Shared.Items.Service
{
    public class SecurityItem
    {
        //usage=ClientId_License_SolutionName

        public string ClientId { get; set; }
        public string License { get; set; }
    }
}
