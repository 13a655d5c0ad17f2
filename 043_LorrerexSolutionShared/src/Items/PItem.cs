
/*
 * Extends BaseDataItem with string fields for a password, a password type, expiry minutes held as
 * text, and an Otp value.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class PItem : BaseDataItem
    {
        public string Password;
        public string PasswordType;
        public string ExpiredMinutes;
        public string Otp;
    }
}
