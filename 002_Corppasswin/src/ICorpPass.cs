/*
 * Sign-in contract: Login returns an address, GetToken the token.
 */
namespace Corppass_win
{
    public interface ICorpPass
    {
        string GetToken(string id);
        string Login(string id, string TaxAgent);
    }
}
