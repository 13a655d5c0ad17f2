namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// CODE categories by name, as DropDownListDataManager.GetDropDownListCat takes them.
    /// </summary>
    public static class DropDownListCategory
    {
        public const string BenefitScheme = "BEN";
        public const string Company = "COM";
    }
}
