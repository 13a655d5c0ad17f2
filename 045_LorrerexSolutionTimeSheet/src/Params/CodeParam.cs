namespace Lorrerex.Solution.TimeSheet.Params
{
    /// <summary>
    /// The shared CodeParam with the time-sheet filters; Query also stands as the shared Query, so the
    /// shared adapter reads the same filters.
    /// </summary>
    public class CodeParam : Shared.Params.CodeParam
    {
        public new Querys Query = new Querys();

        public CodeParam()
        {
            base.Query = Query;
        }

        public new class Querys : Shared.Params.Querys.CodeQuerys
        {
            public string Filter;
            public string JobNo;
        }
    }
}
