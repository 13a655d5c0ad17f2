/*
 * Caches employee names by employee number so that repeated lookups query the employee handler
 * only once per number; CacheManager itself only passes its credential to its base.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    public class CacheManager : BaseManager
    {
        public CacheManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
    }

    public class EmpCache
    {
        private readonly CredentialToken _credential;
        private readonly Dictionary<string, string> _cacheBag;

        public EmpCache(CredentialToken credential)
        {
            _credential = credential;
            _cacheBag = new Dictionary<string, string>();
        }

        /// <summary>
        /// Scans the bag for the number and returns the stored name on a hit. On a miss it asks
        /// EmpHandler, takes EMP_NAME from the first row, or an empty string if there are none, and
        /// stores the result. Because an empty name is stored too, unknown numbers are not queried
        /// again.
        /// </summary>
        public string LookUp(string empNo)
        {
            var data = from s in _cacheBag
                       where s.Key == empNo
                       select s;

            if (data.Any())
                return data.First().Value;

            var table = new EmpHandler(_credential).Get(empNo);
            var empName = string.Empty;

            if (table.Rows.Count > 0)
                empName = table.Rows[0]["EMP_NAME"].ToTrim();
            _cacheBag.Add(empNo, empName);
            return empName;
        }
    }
}
