/*
 * Maps one row of BRIRENEX_JOB_EMP, keyed by ID, linking an employee number and a category to two
 * pairs of code and description values. Every setter except Id's passes its column name to Set
 * before storing, and strings start empty.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class JobEmpEntity : BaseEntity
    {
        const string _table = "BRIRENEX_JOB_EMP";
        const string _key = "ID";

        public JobEmpEntity() : base(_table, _key) { }

        [Field("ID", true)]
        public int? Id { get; set; }

        string _empNo = string.Empty;
        /// <summary>
        /// EmpNo, Category and Code carry sequence numbers 1, 2 and 3, while the description
        /// columns carry none.
        /// </summary>
        [Field("EMP_NO", true, "Emp No", 1)]
        public string EmpNo { get { return _empNo; } set { Set("EMP_NO"); _empNo = value; } }

        string _category = string.Empty;
        [Field("CATEGORY", true, "Category", 2)]
        public string Category { get { return _category; } set { Set("CATEGORY"); _category = value; } }

        string _code = string.Empty;
        [Field("CODE", true, "Code", 3)]
        public string Code { get { return _code; } set { Set("CODE"); _code = value; } }

        string _desc = string.Empty;
        [Field("DESCRIPTION", true)]
        public string Desc { get { return _desc; } set { Set("DESCRIPTION"); _desc = value; } }

        string _code2 = string.Empty;
        [Field("CODE2", true, "Code2", 3)]
        public string Code2 { get { return _code2; } set { Set("CODE2"); _code2 = value; } }

        string _desc2 = string.Empty;
        [Field("DESCRIPTION2", true)]
        public string Desc2 { get { return _desc2; } set { Set("DESCRIPTION2"); _desc2 = value; } }

        int? _parentId = null;
        /// <summary>
        /// ParentId is the only numeric column besides Id and stays null until assigned.
        /// </summary>
        [Field("PARENT_ID", true)]
        public int? ParentId { get { return _parentId; } set { Set("PARENT_ID"); _parentId = value; } }
    }
}
