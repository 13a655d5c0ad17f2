/*
 * Holds one sub-query's name, numeric id, selection text and type as a plain settable object with
 * no behaviour or validation, each property reading and writing its own private field.
 */
using System;

namespace Lorrerex.eSolution.Adapter
{
    public class SubQueryReportItem
    {
        private String _QUERYNAME;
        private int _QUERYID;
        private String _QUERYSELECTION;
        private String _QUERYTYPE;

        public String sQueryName { get { return (_QUERYNAME); } set { _QUERYNAME = value; } }
        public int iQueryID { get { return (_QUERYID); } set { _QUERYID = value; } }
        public String sQuerySelect { get { return (_QUERYSELECTION); } set { _QUERYSELECTION = value; } }
        public String sQueryType { get { return (_QUERYTYPE); } set { _QUERYTYPE = value; } }

        public SubQueryReportItem()
        {
        }         
    }
}
