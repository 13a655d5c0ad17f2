/*
 * Carries a set of string fields and derives a year, a month and a first-of-month string in
 * yyyy-MM-dd form from Period. The first four characters of Period are read as the year and the
 * next two as the month, so a null Period or one shorter than six characters makes these getters
 * throw.
 */
namespace Lorrerex.WebUtil.Tokens
{
    public class CredentialToken
    {
        public string EmpNo { get; set; }
        public string EmpName { get; set; }
        public string Company { get; set; }
        public string Period { get; set; }
        public string EApplication { get; set; }
        public string Access { get; set; }
        public string Year { get { return Period.Substring(0, 4); } }
        public string Month { get { return Period.Substring(4, 2); } }
        public string TerminatedPeriod
        {
            get
            {
                return Period.Substring(0, 4) + "-" + Period.Substring(4, 2) + "-01";
            }
        }
    }
}
