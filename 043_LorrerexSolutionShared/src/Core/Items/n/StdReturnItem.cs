/*
 * Carries an image, a token and a ResultItem, which, unlike the strings, starts already created.
 */
using Lorrerex.Solution.Shared.Items;
namespace Lorrerex.Solution.Shared.Core.Items.n
{
    public class StdReturnItem
    {
        public string Image { get; set; }
        public string Token { get; set; }
        public ResultItem Result = new ResultItem();
    }
}
