namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Additional claim settings (SETTINGKEY) by name.
    /// </summary>
    public class AddSettingDescription
    {
        public enum Description
        {
            /// <summary>The formula that works out EMPLOYER_AMOUNT (applied by the claim card process as key 27).</summary>
            AddSetting_FinalClaimCalculation = 27
        }
    }
}
