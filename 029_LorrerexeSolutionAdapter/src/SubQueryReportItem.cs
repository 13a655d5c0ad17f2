/*
 * Holds one sub-query report entry as four plain properties (name, numeric ID, selection text and
 * type), each reading and writing its own private field with no checks, so null strings and any
 * integer are kept exactly as given.
 */
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Adapter
{
    public class SubQueryReportItem
    {
        private string _QUERYSELECTION;
        private string _QUERYTYPE;
        private int _QUERYID;
        private string _QUERYNAME;

        public string sQueryName
        {
            get { return _QUERYNAME; }
            set { _QUERYNAME = value; }
        }

        public int iQueryID
        {
            get { return _QUERYID; }
            set { _QUERYID = value; }
        }

        public string sQuerySelect
        {
            get { return _QUERYSELECTION; }
            set { _QUERYSELECTION = value; }
        }

        public string sQueryType
        {
            get { return _QUERYTYPE; }
            set { _QUERYTYPE = value; }
        }
    }
}
