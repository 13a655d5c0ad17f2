/*
 * Holds string-to-hours overtime pairs, a lieu hours total and a lieu flag.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Items
{
    public class LieuItem
    {
        public List<KeyValuePair<string, double>> Ot { get; set; }
        public double LieuHours { get; set; }
        public bool isLieu { get; set; }
    }
}
