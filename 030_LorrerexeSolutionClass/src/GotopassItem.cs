using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// One GOTOPASS row: the session id handed to the portal and when it expires.
    /// </summary>
    public class GotopassItem
    {
        public string SessionId { get; set; }
        public DateTime ExpiryTime { get; set; }
    }
}
