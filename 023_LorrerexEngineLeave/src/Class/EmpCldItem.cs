/*
 * Pairs a date with a work code for a row of EMP_CLD, tagged with column names; EmpCldList.AddItem
 * only wraps the two values and appends them, keeping order and duplicates.
 */
using System;

using Lorrerex.Engine.Leave.Data;

namespace Lorrerex.Engine.Leave.Class
{
    [Table("EMP_CLD")]
    public class EmpCldItem
    {
        [Field("DATE", false)]
        public DateTime Date { get; set; }

        [Field("WORKCODE", false)]
        public string WorkCode { get; set; }

        public EmpCldItem(DateTime Date, string WorkCode)
        {
            this.Date = Date;
            this.WorkCode = WorkCode;
        }
    } // end EmpCldItem

    public class EmpCldList : System.Collections.ArrayList
    {
        public void AddItem(DateTime date, string workcode)
        {
            Add(new EmpCldItem(date, workcode));
        }
    }


}
