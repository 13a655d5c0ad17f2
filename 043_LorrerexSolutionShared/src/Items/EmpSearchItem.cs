/*
 * Serializable bundle of employee search criteria: a mode, paging bounds, name, number, company
 * and id filters, caller context, and optional SQL fragments with their condition values.
 * Everything starts null, false or 0 until the caller fills it.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Items
{
    [System.Serializable()]
    public class EmpSearchItem
    {
        /// <summary>
        /// Sets IgnorePaging to false, which is already the bool default. GetCount and CrossDb also
        /// start false, and both counts start at 0.
        /// </summary>
        public EmpSearchItem()
        {
            this.IgnorePaging = false;
        }

        public string Mode { get; set; }
        public bool GetCount { get; set; }
        public int StartCount { get; set; }
        public int EndCount { get; set; }
        public string LoginDate { get; set; }
        public string FilterEmpName { get; set; }
        public string FilterEmpNo { get; set; }
        public string FilterCompanyCode { get; set; }
        public string FilterIcNo { get; set; }
        public string FilterFieldName { get; set; }
        public string FilterFieldValue { get; set; }
        /// <summary>
        /// Typed as object, so any credential type can be passed and the consumer has to cast it.
        /// </summary>
        public object Credential { get; set; }
        public string Module { get; set; }
        public string ApprovalFlow { get; set; }
        public string ApprovalCategory { get; set; }
        public string SignInEmpNo { get; set; }
        public string CurrentRole { get; set; }
        public string SubSqlByQuerySetup { get; set; }
        public string SqlByModuleLogic { get; set; }
        /// <summary>
        /// Null until assigned, so a caller supplying conditions must create the dictionary itself.
        /// </summary>
        public Dictionary<string, object> ConditionByModuleLogic { get; set; }
        public bool IgnorePaging { get; set; }
        public string Filter1 { get; set; }
        public bool CrossDb { get; set; }
    }
}
