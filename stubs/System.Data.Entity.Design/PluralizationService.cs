// Stand-in for System.Data.Entity.Design.PluralizationServices (not shipped with mono): English plurals handed to Humanizer.
using System.Globalization;
using Humanizer;

namespace System.Data.Entity.Design.PluralizationServices
{
    public abstract class PluralizationService
    {
        public static PluralizationService CreateService(CultureInfo culture) => new English();

        public abstract string Pluralize(string word);

        private class English : PluralizationService
        {
            public override string Pluralize(string word) => word.Pluralize(false);
        }
    }
}
