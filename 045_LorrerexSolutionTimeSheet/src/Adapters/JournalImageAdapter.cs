/*
 * Turns a JournalImageParam into WHERE fragments for the journal image table. Each filled
 * criterion adds a named value to conditions and a matching clause to queries; in each clause a
 * {0} marker comes just before the parameter name. It also supplies the extra employee columns
 * used when this table is joined with the employee table.
 */
namespace Lorrerex.Solution.TimeSheet.Adapters
{
    using Params;
    using Shared.Entities;
    using Lorrerex.Shared.Interfaces;
    using System.Collections.Generic;
    using Lorrerex.Shared.Items;

    internal class JournalImageAdapter : BaseAdapter
    {
        /// <summary>
        /// Can be changed through the TableName setter after construction.
        /// </summary>
        private string _tableName = "BRIRENEX_JOURNAL_IMAGE";
        public JournalImageAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            JournalImageParam prm = (JournalImageParam)iparam;

            if (prm.Query.Id.HasValue)
            {
                conditions.Add("ID", prm.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.FileNameContains))
            {
                // The text is wrapped in % on both sides, so "scan" matches any file name that
                // contains it.
                conditions.Add("FILE_NAME", "%" + prm.Query.FileNameContains + "%");
                queries.Add("FILE_NAME LIKE {0}FILE_NAME \n");
            }
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            return ", E.EMP_NAME, E.DEPARTMENT_CODE, E.SECTION_CODE, E.COST_CENTRE_CODE";
        }
    }
}
