/*
 * Builds a new FactoryMenu per call and returns its Generic result, null on no match.
 */
namespace Lorrerex.eSolution.Class
{
    public static class MenuProvider
    {
        public static IMenu Provide(string vNamespace,string vName)
        {
            FactoryMenu MenuFactory = new FactoryMenu();
            return MenuFactory.Generic(vNamespace,vName);
        }
    }
}
