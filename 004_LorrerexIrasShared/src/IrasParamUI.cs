/*
 * Carries two boolean flags and four string values, with no validation or other behaviour of its
 * own.
 */
namespace Lorrerex.Iras.Shared
{
    public class IrasParamUI
    {
        public bool validateOnly { get; set; }
        public bool Bypass { get; set; }

        public string CompanyCode { get; set; }

        public string Year { get; set; }

        public string Batch { get; set; }

        public string DocumentIndicator { get; set; }
    }
}
