namespace Lorrerex.Solution.TimeSheet.Params
{
    /// <summary>
    /// The shared LocationParam with the time-sheet filters; Query also stands as the shared Query, so the
    /// shared adapter reads the same filters.
    /// </summary>
    public class LocationParam : Shared.Params.LocationParam
    {
        public new Querys Query = new Querys();

        public LocationParam()
        {
            base.Query = Query;
        }

        public new class Querys : Shared.Params.LocationParam.Querys
        {
            public string Category;
            public string JobNo;
            public string WifiId;
        }
    }
}
