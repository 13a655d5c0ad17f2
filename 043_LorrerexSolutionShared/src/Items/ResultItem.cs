using System;

namespace Lorrerex.Solution.Shared.Items
{
    public struct ResultItem
    {
        /// <summary>
        /// Status values: Error fails Ok, Ok passes both Ok and Success.
        /// </summary>
        public enum Statuses { Error = -1, Ok = 1 }

        /// <summary>
        /// Is it save or retrieve success
        /// </summary>
        public bool Ok => Status >= 0;

        /// <summary>
        /// Only for save save edit and cannot be rolled back
        /// </summary>
        public bool Success => Status > 0;

        public int? Status { get; set; }
        public string Message { get; set; }
        public string Controller { get; set; }
        public string Action { get; set; }
        public string Data { get; set; }
        public string Data2 { get; set; }
        public Exception Exception { get; set; }
        public string Remark { get; set; }
    }
}
