/*
 * Holds one card scan: optional id, user, card number, location and a non-nullable date.
 */
using System;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class ScanItem
    {
        public int? Id;
        public string UserId;
        public string CardNo;
        public string Location;
        public DateTime Date;

    }
}
