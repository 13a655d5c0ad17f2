namespace Lorrerex.Solution.Shared.Params
{
    /// <summary>
    /// Query of the parameter table (E_SETUP0): the rows of a category, or one parameter of it.
    /// </summary>
    public class ParameterParam : BaseParam
    {
        public Querys Query = new Querys();

        public class Querys
        {
            public string Category;
            public string Param;
        }
    }
}
