/*
 * Plain property bag for a document header; DocDate and PostingDate are non-nullable DateTime, so
 * an unset header carries DateTime.MinValue in both rather than null.
 */
using System;

namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
    public class DocumentHeader
    {
        public int Id { get; set; }
        public string Category { get; set; }
        public string Comp { get; set; }
        public DateTime DocDate { get; set; }
        public DateTime PostingDate { get; set; }
        public string DoType { get; set; }
        public string RefDocNo { get; set; }
        public string HeaderTxt { get; set; }
        public string Username { get; set; }
        public string BusAct { get; set; }
        public string Message { get; set; }

    }
}
