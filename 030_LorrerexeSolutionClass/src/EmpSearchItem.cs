/*
 * Bundles the inputs for an employee search as auto-properties with no logic: filter values, login
 * and access details, paging counts and several query strings.
 */
namespace Lorrerex.eSolution.Class
{
    public class EmpSearchItem
    {
        public string Access { get; set; }

        public string AllIsEntry { get; set; }

        public string ApprovalTbl { get; set; }

        public string EApplication { get; set; }

        public string EmpDepartment { get; set; }

        public string EmpName { get; set; }

        public string EmpNo { get; set; }

        /// <summary>
        /// EndCount and StartCount default to 0, GetCount and WithTrans default to false, and every
        /// string property defaults to null.
        /// </summary>
        public int EndCount { get; set; }

        public string EntryQuery { get; set; }

        public bool GetCount { get; set; }

        public string GroupID { get; set; }

        public string ICNo { get; set; }

        public string IsEntry { get; set; }

        public string IsEntryQuery { get; set; }

        public string LoginDate { get; set; }

        public string LoginEmpNo { get; set; }

        public string LoginUserQuery { get; set; }

        public string AdmAppBehalf { get; set; }

        public string IsProfileAdmin { get; set; }

        public string AdminQuery { get; set; }

        public string IsSA { get; set; }

        public string LvGrpAppQuery { get; set; }

        public string SupAppBehalf { get; set; }

        public string LvGrpAppQuery2 { get; set; }

        public string MapCode { get; set; }

        public string Mode { get; set; }

        public string OneLvlCal { get; set; }

        /// <summary>
        /// SearchQuery and the other query-text properties are plain strings; this class only
        /// carries them.
        /// </summary>
        public string SearchQuery { get; set; }

        public int StartCount { get; set; }

        public string TableName { get; set; }

        public bool WithTrans { get; set; }

        public string Database { get; set; }
    }
}
