/*
 * One entry in an employee's transfer history, held as plain auto-properties. Strings start null
 * and Id starts at 0. EffectiveDate is text, so sorting or comparing dates requires parsing it
 * first.
 */
using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 員工調動歷史記錄類(Transfers)
    /// </summary>
    public class TransfersItem
    {
        public string Category { get; set; }

        public string Company { get; set; }

        public string CostCentre { get; set; }

        public string Country { get; set; }

        public string Department { get; set; }
        
        public string Division { get; set; }

        public string EffectiveDate { get; set; }

        public string EmpNo { get; set; }

        public Int32 Id { get; set; }

        public string Progression { get; set; }

        public string Section { get; set; }
        
    }
}
