extern alias Misc039;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The suite's Rijndael password encryption (Lorrerex.Misc.Encryption of 039), under the name eSolution uses.
    /// </summary>
    public class RijndaelEncrypt : Misc039::Lorrerex.Misc.Encryption.RijndaelEncrypt
    {
    }
}
