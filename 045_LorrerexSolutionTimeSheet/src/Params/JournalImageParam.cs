/*
 * Carries the filters for journal image queries: by Id, or by a FileNameContains text. Only
 * Default exists for the choices.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class JournalImageParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default }
        public enum GroupBys { Default }
        public enum OrderBys { Default }

        public class Querys
        {
            /// <summary>
            /// A piece of text to look for within file names, not a whole name.
            /// </summary>
            public string FileNameContains;
            public int? Id;
        }
    }
}
