using System.Resources;

namespace Lorrerex.Solution.Language
{
    /// <summary>
    /// The shared words the pages translate (keys are the English text without spaces) (Global.resx).
    /// </summary>
    public class Global
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Lorrerex.Solution.Language.Global", typeof(Global).Assembly));
    }
}
